using System;
using System.Collections.Generic;
using Ixtarex.Util.Objects;
using Newtonsoft.Json.Linq;

namespace UserInterface.Bridges
{
    /// <summary>
    /// A request the UI puts to the player (an invitation, its answer, a wait): its message and title, who
    /// asks it, its buttons, the screen it opens, its data with the accept answer's listener, the decline
    /// answer's listener, and the notification center and event name of the procedure it goes to.
    /// </summary>
    public class UserInterfaceRequest
    {
        public string Message { get; }
        public string Title { get; }
        public ChampionSelectionProcedure.RequestMethodCallerType CallerType { get; }
        public UIRequestButtonVO Buttons { get; }
        public ProcedureManager.RequestType? Type { get; }
        public UserInterfaceRequestData Data { get; }
        public Action<UserInterfaceRequest> DeclineListener { get; }
        public NotificationCenter Center { get; }
        public string EventName { get; }

        /// <summary>
        /// The answer the player gave (a popup option's), empty before any.
        /// </summary>
        public KeyValuePair<string, string> SelectedAnswer { get; set; }

        public UserInterfaceRequest(string message, string title, ChampionSelectionProcedure.RequestMethodCallerType callerType, UIRequestButtonVO buttons,
            ProcedureManager.RequestType type, object data, NotificationCenter center, string eventName)
        {
            Message = message;
            Title = title;
            CallerType = callerType;
            Buttons = buttons;
            Type = type;
            Data = new UserInterfaceRequestData(data, null);
            Center = center;
            EventName = eventName;
        }

        public UserInterfaceRequest(string message, UserInterfaceRequestData data, Action<UserInterfaceRequest> declineListener, NotificationCenter center = null, string eventName = "")
        {
            Message = message;
            Data = data;
            DeclineListener = declineListener;
            Center = center;
            EventName = eventName;
        }

        /// <summary>
        /// A wait the player may cancel (its caller type says so), with its message.
        /// </summary>
        public UserInterfaceRequest(string message, ChampionSelectionProcedure.RequestMethodCallerType callerType)
        {
            Message = message;
            CallerType = callerType;
        }
    }

    /// <summary>
    /// A request's data and the listener of its accept answer.
    /// </summary>
    public class UserInterfaceRequestData
    {
        public object Data { get; }
        public Action<UserInterfaceRequest> AcceptListener { get; }

        public UserInterfaceRequestData(object data, Action<UserInterfaceRequest> acceptListener)
        {
            Data = data;
            AcceptListener = acceptListener;
        }

        /// <summary>
        /// The value under that key of the data (a JSON object's, or of the JSON object the data holds as
        /// RawData); null when it has none.
        /// </summary>
        public object GetData(string key)
        {
            JObject values = Data as JObject ?? Data?.GetType().GetField("RawData")?.GetValue(Data) as JObject;
            return (values?[key] as JValue)?.Value;
        }
    }

    /// <summary>
    /// A request's two buttons: the accept and decline answers, each a key and its label.
    /// </summary>
    public class UIRequestButtonVO
    {
        public KeyValuePair<string, string> AcceptedAnswer { get; }
        public KeyValuePair<string, string> DeclineAnswer { get; }

        public UIRequestButtonVO(KeyValuePair<string, string> acceptedAnswer, KeyValuePair<string, string> declineAnswer)
        {
            AcceptedAnswer = acceptedAnswer;
            DeclineAnswer = declineAnswer;
        }
    }

    /// <summary>
    /// An option of a pop-up's answer: the answer (its key and message) and its button ("yes", "no").
    /// </summary>
    public class PopupOption
    {
        public KeyValuePair<string, string> Answer { get; }
        public string Option { get; }

        public PopupOption(KeyValuePair<string, string> answer, string option)
        {
            Answer = answer;
            Option = option;
        }

        /// <summary>
        /// The request was answered with this option: it takes the option's answer and is no longer the one
        /// asked.
        /// </summary>
        public void AnswerChangedListener(UserInterfaceRequest request)
        {
            request.SelectedAnswer = Answer;
            if (ProcedureManager.Request == request)
                ProcedureManager.Request = null;
        }
    }
}
