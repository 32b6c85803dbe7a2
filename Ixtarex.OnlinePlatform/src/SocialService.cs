using System;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Text;

namespace Ixtarex.OnlinePlatform
{
	/// ----------------------------------------------------------------
	/// Title: 
	///   SocialService class
	/// ----------------------------------------------------------------
	/// Discussion:
	/// The SocialService class is responsible for the interaction with
	/// the Social Service API. It allows to get information about the
	/// social relationships between the user (given by his credentials)
	/// and other players, register new social relation and approve them,
	/// invite other players and block them and finally alert them when
	/// user come online
	/// ------------------------------------------------------------------
	public partial class SocialService : Service
	{
        /// --------------------------------------------------------------
        /// Name:
        ///    SocialService()
        /// 
        /// Parameters:
        ///    None
        ///  
        /// Returns:
        ///    Nothing
        /// --------------------------------------------------------------
        public SocialService() 
            : base()
		{
			//Modify this in case you want to change the URL
			this.url = System.Environment.GetEnvironmentVariable("NP_SOCIAL_PROFILE_SERVICE_URL") + "/api/v1";

		}

        /// --------------------------------------------------------------
        /// Name:
        ///    GetEvent
        /// 
        /// Parameters:
        ///    eventId         - The id of the event
        ///    lang            - The language of the event (optional)
        /// 
        /// Returns:
        ///    The event
        /// 
        /// Detailed Rationale:
        ///    get the event and process the response into a SocialEvent
        ///    object. 
        /// --------------------------------------------------------------
        public async Task<SocialEvent> GetEvent (string eventId, CancellationToken ct = default(CancellationToken), string lang = null)
        {
            //Create URI
            string uri = this.url + "/events/" + eventId;
            // Cancellation is checked before any object is built or request sent.
            ct.ThrowIfCancellationRequested();

            SocialEvent.Platform platform = new SocialEvent.Platform();
            SocialEvent result = new SocialEvent();
            //Build the Request and send it to the Back End
            FedRequestMessage request = new FedRequestMessage(System.Net.Http.HttpMethod.Get, uri);
            // A language is attached only when it is non-empty. With null or "" the request is
            // sent with no content.
            if (!string.IsNullOrEmpty(lang))
            { 
                request.content = new {
                    language = lang
                };
            }
            

            //Read the Request
            JsonResponse response = await this.SendAsync(request, ct);
            // Checked again after the await, so a cancelled token wins over a completed response.
            ct.ThrowIfCancellationRequested();

            //Check if we are in the range of a correct response
            if (response.statusCode < System.Net.HttpStatusCode.OK || response.statusCode >= System.Net.HttpStatusCode.Ambiguous)
            {
                throw new RequestException(response.statusCode, response.statusText, response.Message);
            }
            else
            {
                //Prepare all the value in the result
                result.id = response.getString("id", true);
                result.simple_event_key = response.getString("simple_event_key", true);
                result.event_key = response.getString("event_key", true);
                result.data_version = response.getString("data_version", true);
                result.com_version = response.getString("com_version", true);
                result.language_iso = response.getString("language_iso", true);
                result.service_generated = response.getBool("service_generated", false);
                result.status = response.getString("status", true);

                JsonResponse eventDestination;
                List<string> platforms = new List<string>();
                // destinations.platforms lists which platform names to read. Each name selects a
                // same-named object at the top level of the response.
                eventDestination = response.getJsonResponse("destinations", true);
                platforms.AddRange(eventDestination.getStringList("platforms", true));

                foreach (var platformStr in platforms)
                {
                    platform = new SocialEvent.Platform();
                    List<string> platformLangs = new List<string>();
                    JsonResponse platformresponse;
                    DateTime startdate;
                    DateTime enddate;

                    // Only "ios", "android" and "pc" have their own case. Any other name falls
                    // back to reading the "android" object.
                    switch (platformStr)
                    {
                        case "ios":
                            platformresponse = response.getJsonResponse("ios", true);
                            // The platform field inside the object, not the key it was read from,
                            // decides which result slot receives it in the switch below.
                            platform.platform = JsonResponse.Conv.ToSimpleObject<SocialEvent.Platform.EnumPlatform>(platformresponse.getString("platform", true));
                            //start_date
                            platform.start_date = startdate = platformresponse.getDateTime("start_date", true);
                            //end_date
                            if (!String.IsNullOrEmpty(platformresponse.getString("end_date", true)))
                            {
                                // end_date is optional. duration is set only when a non-empty
                                // end_date is present and otherwise stays zero.
                                enddate = platformresponse.getDateTime("end_date", true);
                                platform.duration = enddate - platform.start_date;

                            }
                            platform.current = platformresponse.getBool("current", false);
                            // For ios the codes sit under a nested language_codes object. The
                            // other platforms read language_code directly from the platform
                            // object.
                            JsonResponse languageCodes = platformresponse.getJsonResponse("language_codes", false);
                            if (languageCodes != null)
                                platformLangs = languageCodes.getStringList("language_code", true);
                            break;
                        case "android":
                            platformresponse = response.getJsonResponse("android", true);
                            platform.platform = JsonResponse.Conv.ToSimpleObject<SocialEvent.Platform.EnumPlatform>(platformresponse.getString("platform", true));
                            //start_date
                            platform.start_date = startdate = platformresponse.getDateTime("start_date", true);
                            //end_date
                            if (!String.IsNullOrEmpty(platformresponse.getString("end_date", true)))
                            {
                                enddate = platformresponse.getDateTime("end_date", true);
                                platform.duration = enddate - platform.start_date;

                            }
                            platform.current = platformresponse.getBool("current", false);
                            platformLangs = platformresponse.getStringList("language_code", true);
                            break;
                        case "pc":
                            platformresponse = response.getJsonResponse("pc", true);
                            platform.platform = JsonResponse.Conv.ToSimpleObject<SocialEvent.Platform.EnumPlatform>(platformresponse.getString("platform", true));
                            //start_date
                            platform.start_date = startdate = platformresponse.getDateTime("start_date", true);
                            //end_date
                            if (!String.IsNullOrEmpty(platformresponse.getString("end_date", true)))
                            {
                                enddate = platformresponse.getDateTime("end_date", true);
                                platform.duration = enddate - platform.start_date;

                            }
                            platform.current = platformresponse.getBool("current", false);
                            platformLangs = platformresponse.getStringList("language_code", true);
                            break;
                        default:
                            // The fallback deliberately reads the "android" key, so an unknown
                            // platform name yields android data.
                            platformresponse = response.getJsonResponse("android", true);
                            platform.platform = JsonResponse.Conv.ToSimpleObject<SocialEvent.Platform.EnumPlatform>(platformresponse.getString("platform", true));
                            //start_date
                            platform.start_date = startdate = platformresponse.getDateTime("start_date", true);
                            //end_date
                            if (!String.IsNullOrEmpty(platformresponse.getString("end_date", true)))
                            {
                                enddate = platformresponse.getDateTime("end_date", true);
                                platform.duration = enddate - platform.start_date;

                            }
                            platform.current = platformresponse.getBool("current", false);
                            platformLangs = platformresponse.getStringList("language_code", true);
                            break;

                    }
                    // An enum value outside these three cases leaves all of result's platform
                    // slots untouched.
                    switch (platform.platform)
                    {
                        case SocialEvent.Platform.EnumPlatform.ios:
                            result.ios = platform;
                            break;
                        case SocialEvent.Platform.EnumPlatform.android:
                            result.android = platform;
                            break;
                        case SocialEvent.Platform.EnumPlatform.pc:
                            result.pc = platform;
                            break;
                    }

                }

                // attachments is read as optional, like service_generated, unlike the identity
                // fields above.
                result.attachments = response.getStringList("attachments", false);
                
            }
            ct.ThrowIfCancellationRequested();
            return result;
        }


        /// --------------------------------------------------------------
        /// Name:
        ///    GetEvents
        /// 
        /// Parameters:
        ///    eventIDs        - the list contains the ids of events
        ///    lang            - The language of the events (optional)
        /// 
        /// Returns:
        ///    The events
        /// 
        /// Detailed Rationale:
        ///    get all events and process each of them into a SocialEvent
        ///    object. 
        /// --------------------------------------------------------------
        public async Task<List<SocialEvent>> GetEvents(IEnumerable<string> eventIDs, CancellationToken ct = default(CancellationToken), string lang = null)
        {
            //initialize list
            List<SocialEvent> events = new List<SocialEvent>() { };

            //Create URI
            StringBuilder idList = new StringBuilder();
            // With null or empty eventIDs, idList stays empty and the URI ends in "/events?" with
            // no filter.
            if (eventIDs != null)
            { 
                foreach (var item in eventIDs)
                {
                    // Example: ids "12" and "34" build "12,34,". After the trailing comma is
                    // removed and the prefix inserted, this gives "event_ids[]=12,34".
                    idList.Append(item);
                    idList.Append(",");
                }
                // This guard prevents Remove from running at index -1 when the sequence was empty.
                if (idList.Length > 0)
                {
                    idList.Remove(idList.Length - 1, 1); //delete last comma
                    idList.Insert(0,"event_ids[]=");
                }
            }

            string uri = this.url + "/events?" + idList;
            ct.ThrowIfCancellationRequested();

            //Build the Request and send it to the Back End
            FedRequestMessage request = new FedRequestMessage(System.Net.Http.HttpMethod.Get, uri);
            if (!string.IsNullOrEmpty(lang))
            { 
                request.content = new {
                    language = lang
                };
            }


            //Read the Request
            JsonResponse response = await this.SendAsync(request, ct);
            ct.ThrowIfCancellationRequested();

            //Check if we are in the range of a correct response
            if (response.statusCode < System.Net.HttpStatusCode.OK || response.statusCode >= System.Net.HttpStatusCode.Ambiguous)
            {
                throw new RequestException(response.statusCode, response.statusText, response.Message);
            }
            else
            {
                //Prepare all the value in the result
                foreach(var data in response.getJToken(null, true))
                {
                    SocialEvent result;
                    // Each top-level item of the body is deserialized whole with
                    // DefaultSimpleJsonSettings. GetEvent instead maps fields by hand, so the two
                    // can differ for the same event.
                    result = data.ToSimpleObject<SocialEvent>(this.DefaultSimpleJsonSettings);
                    events.Add(result);


                }
            }

            ct.ThrowIfCancellationRequested();

            // Events are in response order, which need not match the order of eventIDs.
            return events;
        }
	}
}
