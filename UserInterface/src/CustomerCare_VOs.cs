/*
 * Wraps customer care tickets, their messages and FAQ entries in VariableObject subclasses for the
 * interface. A ticket VO is built from a CustomerCareTicket and converts each of the ticket's
 * messages into a message VO. The ticket's preview and latest-response properties read from that
 * converted list. The FAQ VO only stores the four values passed to its constructor.
 */
using System;
using System.Collections.Generic;
using Game;
using UserInterface.Bridges;

public class CustomerCareIssueVO : VariableObject {

	// Private variables
	private int tempActionUnknown;
	private string tempTitle;
	private string tempPrefix;
	public List<CustomerCareMessageVO> MessageList;
	private int tempStatusCode;
	private DateTime tempDateTime;
	private string tempType;
	private bool tempRead;
	private int tempRated;

	/* Gets Set */
	public int TicketID { set; get; }
	public string TicketMask { set; get; }
	public string Title { set; get; }
	public int StatusCode { set; private get; }
	public CustomerCareTicketStatus Status { private set; get; }
	public DateTime DateTime { set; private get; }
	public string Type { set; get; }
	public bool Read { set; private get; }
	public int Rated { set; private get; }

	/// <summary>
	/// The newest message's content; null when the ticket has none.
	/// </summary>
	public string PreviewMessage { get { return MessageList.Count > 0 ? MessageList[MessageList.Count - 1].MessageContent : null; } }

	/// <summary>
	/// When the newest message was sent; null when the ticket has none.
	/// </summary>
	public string LatestResponse { get { return MessageList.Count > 0 ? MessageList[MessageList.Count - 1].Time.ToString() : null; } }

	/// <summary>
	/// When the ticket was opened.
	/// </summary>
	public string TicketCreated { get { return DateTime.ToString(); } }

	// Constructor
	public CustomerCareIssueVO(CustomerCareTicket ticket)
	{
		// ConvertAll keeps the ticket's message order. PreviewMessage and LatestResponse read the
		// last element, so they show whichever message the ticket lists last, and both return null
		// when the list is empty.
		this.MessageList = ticket.MessageList.ConvertAll(x => new CustomerCareMessageVO(x));

		this.TicketID = ticket.TicketID;
		this.TicketMask = ticket.TicketMask;
		// Type starts as an empty string, not null. Of the remaining properties, the constructor
		// sets only TicketID and TicketMask.
		this.Type = "";
	}
}

public class CustomerCareMessageVO : VariableObject
{
	// Private variables
	private string tempMessageContent;
	private int tempPerson;
	private DateTime tempTime;

	/* Gets Set */
	public string MessageContent { set; get; }
	public int Person { set; private get; }
	public DateTime Time { set; get; }
	
	public CustomerCareMessageVO()
	{
	}
	public CustomerCareMessageVO(CustomerCareMessage message)
	{
		this.MessageContent = message.MessageContent;
		// Person is 0 only for the exact, case-sensitive emitter "SYS". Any other emitter,
		// including null, maps to 1.
		this.Person = message.Emitter == "SYS" ? 0 : 1;
		this.Time = message.Time;
	}
}

public class CustomerCareFAQVO : VariableObject {

	// Private variables
	private string tempHeaderTitle;
	private string tempQuestion;
	private string tempAnswer;
	private int tempType;

	/* Gets Set */
	public string HeaderTitle { set; private get; }
	public string Question { set; private get; }
	public string Answer { set; private get; }
	public int Type { set; private get; }

	// Constructor
	public CustomerCareFAQVO(string headerTitle, string question, string answer, int type)
	{
		this.HeaderTitle = headerTitle;
		this.Question = question;
		this.Answer = answer;
		this.Type = type;
	}
}
