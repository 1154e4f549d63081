/*
 * Keeps one login session (base URL, username, password, user GUID and a stay-logged-in flag) and
 * sends requests through a set of per-operation services, all built with the same device flag.
 * Login or AutomaticLogin must fill the session before the data calls. Most data calls first go
 * through CanUseService, which stops them with a login-failure result when the session is
 * incomplete. The Init methods and GetBookedHours pair a settings request with a booked-hours
 * request and return both in a dictionary keyed by the two result-id constants.
 */
using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.Services;
using Jalvilia.Urenadministratie.ServiceParameters;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Jalvilia.Urenadministratie.Manager
{
	public class HoursRegistrationManager
	{
		/// <summary>
		/// Dictionary keys used by GetBookedHours, InitAddHours and InitEditHours; callers read the
		/// settings and booked-hours entries under these ids.
		/// </summary>
		public const int AppSettingsResultId = 10;
		public const int BookedHoursResultId = 20;

		/// <summary>
		/// Each service is created once in the constructor and reused for every request of its
		/// kind.
		/// </summary>
		private readonly AddHoursService OwnAddHoursService;
		private readonly EditHoursService OwnEditHoursService;
		private readonly DeleteHoursService OwnDeleteHoursService;
		private readonly BookedHoursService OwnBookedHoursService;
		private readonly BookedHoursDetailsService OwnBookedHoursDetailsService;
		private readonly LoginService OwnLoginService;
		private readonly ProjectsService OwnProjectsService;
		private readonly AppSettingsService OwnSettingsService;
		private readonly TasksService OwnTasksService;

		/// <summary>
		/// Session values are set only by Login and AutomaticLogin and cleared by Logout;
		/// IsLoggedIn reads the four string properties.
		/// </summary>
		public string SessionBaseUrl { get; private set; }
		public string SessionUsername { get; private set; }
		public string SessionPassword { get; private set; }
		public string SessionUserGuid { get; private set; }
		/// <summary>
		/// Not part of the IsLoggedIn check; Logout sets it back to true rather than false.
		/// </summary>
		public bool SessionStayLoggedIn { get; private set; }

		/// <summary>
		/// The Android flag is passed unchanged to every service.
		/// </summary>
		public HoursRegistrationManager (bool deviceIsAndroid)
		{
			OwnAddHoursService = new AddHoursService (deviceIsAndroid);
			OwnEditHoursService = new EditHoursService (deviceIsAndroid);
			OwnDeleteHoursService = new DeleteHoursService (deviceIsAndroid);
			OwnBookedHoursService = new BookedHoursService (deviceIsAndroid);
			OwnBookedHoursDetailsService = new BookedHoursDetailsService (deviceIsAndroid);
			OwnLoginService = new LoginService (deviceIsAndroid);
			OwnProjectsService = new ProjectsService (deviceIsAndroid);
			OwnSettingsService = new AppSettingsService (deviceIsAndroid);
			OwnTasksService = new TasksService(deviceIsAndroid);
		}

		/// <summary>
		/// Returns IsLoggedIn. When logged in, result is null and the caller overwrites it with the
		/// service response; otherwise result is a failed BaseResult with LoginFailed set, which
		/// the caller hands back as is.
		/// </summary>
		private bool CanUseService(out BaseResult result){
			bool isLoggedIn = IsLoggedIn ();

			if (isLoggedIn)
				result = null;
			else {
				result = new BaseResult {
					Failed = true,
					LoginFailed = true,
					Message = "U bent niet ingelogd om gebruik te kunnen maken van deze functie."
				};
			}

			return isLoggedIn;
		}


		/// <summary>
		/// Only a non-failed response changes the session, so a failed attempt keeps any earlier
		/// session. On success the result is expected to be a UserCredentials, because its UserGuid
		/// is read.
		/// </summary>
		public async Task<BaseResult> Login(string baseUrl, string username, string password, bool stayLoggedIn){
			LoginUrlParams urlParams = new LoginUrlParams (baseUrl, username, password);
			BaseResult loginResult = await OwnLoginService.DoRequest (urlParams);

			if (!loginResult.Failed) {
				UserCredentials credentials = loginResult as UserCredentials;

				// The session is written only after the awaited request returns, so calls made
				// while the login is pending still use the previous session.
				this.SessionBaseUrl = baseUrl;
				this.SessionUsername = username;
				this.SessionPassword = password;
				this.SessionUserGuid = credentials.UserGuid;
				this.SessionStayLoggedIn = stayLoggedIn;
			}

			return loginResult;
		}

		/// <summary>
		/// All four strings must be non-empty; for example, after Logout every one is null and this
		/// returns false.
		/// </summary>
		public bool IsLoggedIn(){
			return !string.IsNullOrEmpty (SessionBaseUrl) && !string.IsNullOrEmpty (SessionUsername) && 
				!string.IsNullOrEmpty (SessionPassword) && !string.IsNullOrEmpty (SessionUserGuid);
		}

		public void Logout(){
			this.SessionBaseUrl = null;
			this.SessionUsername = null;
			this.SessionPassword = null;
			this.SessionUserGuid = null;
			this.SessionStayLoggedIn = true;
		}

		/// <summary>
		/// Fills the session from stored values without any request, so nothing is checked against
		/// the server; an empty userGuid leaves IsLoggedIn false.
		/// </summary>
		public void AutomaticLogin(string url, string username, string password, string userGuid, bool stayLoggedIn){
			this.SessionBaseUrl = url;
			this.SessionUsername = username;
			this.SessionPassword = password;
			this.SessionUserGuid = userGuid;
			this.SessionStayLoggedIn = stayLoggedIn;
		}

		/// <summary>
		/// The booked-hours entry is always added: it holds the login failure, the failed response,
		/// or the data. The settings entry is added only when both requests succeed, so callers
		/// must check that key exists before reading it.
		/// </summary>
		public async Task<Dictionary<int, BaseResult>> GetBookedHours(DateTime from, DateTime until){
			Dictionary<int, BaseResult> serviceResults = new Dictionary<int, BaseResult>();

			BaseResult bookedHoursResult = null;

			if (CanUseService (out bookedHoursResult)) {
				// Typed as BaseUrlParams so the same variable can be reused for the settings
				// request.
				BaseUrlParams urlParams = new BookedHoursUrlParams (SessionBaseUrl, SessionUsername, SessionPassword, SessionUserGuid, from, until);
				bookedHoursResult = await OwnBookedHoursService.DoRequest (urlParams);

				if (!bookedHoursResult.Failed) {
					urlParams = new SettingsUrlParams (SessionBaseUrl, SessionUsername, SessionPassword, SessionUserGuid);
					BaseResult appSettings = await OwnSettingsService.DoRequest (urlParams);

					if(!appSettings.Failed)
						serviceResults.Add (AppSettingsResultId, appSettings);
				}
			}

			serviceResults.Add (BookedHoursResultId, bookedHoursResult);
			return serviceResults;
		}

		#region ADD_HOURS

		/// <summary>
		/// Requests settings first, and today's booked hours only if settings succeed. The settings
		/// entry is always added; the booked-hours entry only on success of both requests.
		/// </summary>
		public async Task<Dictionary<int, BaseResult>> InitAddHours(){
			Dictionary<int, BaseResult> serviceResults = new Dictionary<int, BaseResult>();

			BaseResult appSettingsResult = null;

			if (CanUseService (out appSettingsResult)) {
				BaseUrlParams urlParams = new SettingsUrlParams (SessionBaseUrl, SessionUsername, SessionPassword, SessionUserGuid);
				// When not logged in this block is skipped and the settings entry carries the
				// login-failure result.
				appSettingsResult = await OwnSettingsService.DoRequest (urlParams);

				//Settings niet opgehaald
				if (appSettingsResult.Failed) {
					//Aangemaakt omdat lijst van ga werk code afkomt van appSettings
					appSettingsResult = new AppSettings ();
				} else {
					//Bij succes haal boekingen van vandaag op
					urlParams = new BookedHoursUrlParams (SessionBaseUrl, SessionUsername, SessionPassword, SessionUserGuid, 
						System.DateTime.Now, System.DateTime.Now);

					// DateTime.Now is used as both bounds, so only bookings for the current day
					// are asked for.
					BaseResult bookedHoursResult = await OwnBookedHoursService.DoRequest(urlParams);
					// On failure the booked-hours key is left out and the settings result's Failed
					// flag is set, so a caller that checks only the settings entry still sees a
					// failure.
					if(!bookedHoursResult.Failed)
						serviceResults.Add(BookedHoursResultId, bookedHoursResult);
					//Booked Hours niet opgehaald, maar flag van appSettings aanpassen
					//om een melding te kunnen tonen
					else
						appSettingsResult.Failed = true;
				}
			}

			//Toevoegen landing done of settings heeft gefaald
			//in N.T. check op null of failed false
			serviceResults.Add (AppSettingsResultId, appSettingsResult);

			return serviceResults;
		}

		/// <summary>
		/// Returns either the login-failure result or the projects response; searchItem defaults to
		/// null and is passed on as given.
		/// </summary>
		public async Task<BaseResult> GetProjects(string projectType, bool isDivers, string searchItem = null){
			BaseResult result = null;

			if (CanUseService (out result)) {
				BaseUrlParams urlParams = new ProjectsUrlParams (SessionBaseUrl, SessionUsername, SessionPassword, SessionUserGuid, 
					projectType, isDivers, searchItem);
				
				result = await OwnProjectsService.DoRequest (urlParams);
			}

			return result;
		}

		/// <summary>
		/// Passes bookDate to the tasks request; returns the login-failure result when not logged
		/// in.
		/// </summary>
		public async Task<BaseResult> GetTasks(DateTime bookDate){
			BaseResult result = null;

			if (CanUseService (out result)) {
				BaseUrlParams urlParams = new TasksUrlParams(SessionBaseUrl, SessionUsername, SessionPassword, SessionUserGuid, bookDate);
				result = await OwnTasksService.DoRequest (urlParams);
			}

			return result;
		}

		/// <summary>
		/// Overload that takes start and stop as TimeSpan values; apart from the parameter
		/// constructor it follows the same path as the hours-and-minutes overload.
		/// </summary>
		public async Task<BaseResult> AddHours(string taskGuid, string projectGuid, string workCodeGuid, 
			string companyGuid, DateTime bookDate, string description, TimeSpan startTime, TimeSpan stopTime, string kilometers = null){
			BaseResult result = null;

			if (CanUseService (out result)) {
				BaseUrlParams urlParams = new AddHoursUrlParams (SessionBaseUrl, SessionUsername, SessionPassword, SessionUserGuid, 
					taskGuid, projectGuid, workCodeGuid, companyGuid, bookDate, description, startTime, stopTime, kilometers);
				
				result = await OwnAddHoursService.DoRequest (urlParams);
			}

			return result;
		}

		/// <summary>
		/// Overload that takes the duration as hour and minute strings; the strings go to
		/// AddHoursUrlParams without parsing here.
		/// </summary>
		public async Task<BaseResult> AddHours(string taskGuid, string projectGuid, string workCodeGuid, 
			string companyGuid, DateTime bookDate, string description, string hours, string minutes, string kilometers = null){
			BaseResult result = null;

			if (CanUseService (out result)) {
				BaseUrlParams urlParams = new AddHoursUrlParams (SessionBaseUrl, SessionUsername, SessionPassword, SessionUserGuid, 
					taskGuid, projectGuid, workCodeGuid, companyGuid, bookDate, description, hours, minutes, kilometers);

				result = await OwnAddHoursService.DoRequest (urlParams);
			}

			return result;
		}
		#endregion ADD_HOURS

		#region EDIT_HOURS
		/// <summary>
		/// Same flow as InitAddHours, but the second request fetches details of the booking given
		/// by bookedHoursID instead of today's bookings.
		/// </summary>
		public async Task<Dictionary<int, BaseResult>> InitEditHours(string bookedHoursID){
			Dictionary<int, BaseResult> serviceResults = new Dictionary<int, BaseResult>();

			BaseResult appSettingsResult = null;

			if (CanUseService (out appSettingsResult)) {
				BaseUrlParams urlParams = new SettingsUrlParams (SessionBaseUrl, SessionUsername, SessionPassword, SessionUserGuid);
				appSettingsResult = await OwnSettingsService.DoRequest (urlParams);

				//Settings niet opgehaald
				if (appSettingsResult.Failed) {
					//Aangemaakt omdat lijst van ga werk code afkomt van appSettings
					appSettingsResult = new AppSettings ();
				} else {
					//Bij succes haal laatst geselecteerde Booked hours op
					urlParams = new BookedHoursDetailsUrlParams (SessionBaseUrl, SessionUsername, SessionPassword, SessionUserGuid, bookedHoursID);
					// On failure the booked-hours key is left out and settings is marked failed so
					// the caller can show a message.
					BaseResult bookedHoursResult = await OwnBookedHoursDetailsService.DoRequest (urlParams);

					if (!bookedHoursResult.Failed) 
						serviceResults.Add (BookedHoursResultId, bookedHoursResult);
					//Booked Hours niet opgehaald, maar flag van appSettings aanpassen
					//om een melding te kunnen tonen
					else
						appSettingsResult.Failed = true;
				}
			}

			//Toevoegen landing done of settings heeft gefaald
			//in N.T. check op null of failed false
			serviceResults.Add (AppSettingsResultId, appSettingsResult);

			return serviceResults;
		}

		/// <summary>
		/// Edits the booking identified by bookedHoursID with start and stop times; returns the
		/// login-failure result when not logged in.
		/// </summary>
		public async Task<BaseResult> EditHours(string bookedHoursID, string taskGuid, string projectGuid, string workCodeGuid, 
			string companyGuid, DateTime bookDate, string description, TimeSpan startTime, TimeSpan stopTime, string kilometers = null){
			BaseResult result = null;

			if (CanUseService (out result)) {
				BaseUrlParams urlParams = new EditHoursUrlParams (SessionBaseUrl, SessionUsername, SessionPassword, SessionUserGuid, bookedHoursID, 
					taskGuid, projectGuid, workCodeGuid, companyGuid, bookDate, description, startTime, stopTime, kilometers);

				result = await OwnEditHoursService.DoRequest (urlParams);
			}

			return result;
		}

		/// <summary>
		/// Same as the TimeSpan overload, with the duration passed as hour and minute strings.
		/// </summary>
		public async Task<BaseResult> EditHours(string bookedHoursID, string taskGuid, string projectGuid, string workCodeGuid, 
			string companyGuid, DateTime bookDate, string description, string hours, string minutes, string kilometers = null){
			BaseResult result = null;

			if (CanUseService (out result)) {
				BaseUrlParams urlParams = new EditHoursUrlParams (SessionBaseUrl, SessionUsername, SessionPassword, SessionUserGuid, bookedHoursID, 
					taskGuid, projectGuid, workCodeGuid, companyGuid, bookDate, description, hours, minutes, kilometers);

				result = await OwnEditHoursService.DoRequest (urlParams);
			}

			return result;
		}

		/// <summary>
		/// Sends the delete for bookedHoursID only when logged in; otherwise returns the
		/// login-failure result.
		/// </summary>
		public async Task<BaseResult> DeleteHours(string bookedHoursID){
			BaseResult result = null;

			if (CanUseService (out result)) {
				BaseUrlParams urlParams = new DeleteHoursUrlParams (SessionBaseUrl, SessionUsername, SessionPassword, SessionUserGuid, bookedHoursID);

				result = await OwnDeleteHoursService.DoRequest (urlParams);
			}

			return result;
		}

		/// <summary>
		/// Does not go through CanUseService: the params are built from the current session values
		/// even when they are null, and the answer is whatever the service's IsValidRequest returns
		/// for them.
		/// </summary>
		public async Task<bool> IsEditHoursAvailable(){
			EditHoursUrlParams urlParams = new EditHoursUrlParams (SessionBaseUrl, SessionUsername, SessionPassword, SessionUserGuid);
			return await OwnEditHoursService.IsValidRequest (urlParams);
		}

		/// <summary>
		/// Same pattern as IsEditHoursAvailable, asking the delete service instead.
		/// </summary>
		public async Task<bool> IsDeleteHoursAvailable(){
			DeleteHoursUrlParams urlParams = new DeleteHoursUrlParams (SessionBaseUrl, SessionUsername, SessionPassword, SessionUserGuid);
			return await OwnDeleteHoursService.IsValidRequest (urlParams);
		}
		#endregion EDIT_HOURS
	}
}
