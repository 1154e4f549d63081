/*
 * Fetches the user's app settings and turns the JSON reply into one AppSettings model. DoRequest
 * hands the base request pipeline the settings wrapper type. The base class deserializes the reply
 * into that type and then calls GetParsedResult, which merges the per-user values and the global
 * flags into a single object. No parameter hook is overridden, so the request carries only the
 * base credentials.
 */
using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.ServiceParameters;
using Jalvilia.Urenadministratie.Services.Response;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalvilia.Urenadministratie.Services
{
    public class AppSettingsService : BaseService
    {
        public AppSettingsService(bool deviceIsAndroid)
            : base(deviceIsAndroid)
        {
        }
        public override async Task<BaseResult> DoRequest(BaseUrlParams urlParams)
        {
            return await this.DoRequest<JsonSettingsResultWrapper>(urlParams);
        }
        protected override BaseResult GetParsedResult(JsonResultWrapper jsonResponse)
        {
            // The cast relies on DoRequest having deserialized into JsonSettingsResultWrapper. Any
            // exception thrown in this method is turned into a failed result by the base pipeline.
            var settingsResult = jsonResponse as JsonSettingsResultWrapper;
            var userSettings = settingsResult.Data.UserSettings;
            // Keyed by DayOfWeek, so a date's DayOfWeek property indexes the contracted hours
            // directly. The seven keys are distinct, so Add never meets a duplicate.
            var hoursPerDayDictionary = new Dictionary<DayOfWeek, double>();
            hoursPerDayDictionary.Add(DayOfWeek.Sunday, userSettings.HoursSunday);
            hoursPerDayDictionary.Add(DayOfWeek.Monday, userSettings.HoursMonday);
            hoursPerDayDictionary.Add(DayOfWeek.Tuesday, userSettings.HoursTuesday);
            hoursPerDayDictionary.Add(DayOfWeek.Wednesday, userSettings.HoursWednesday);
            hoursPerDayDictionary.Add(DayOfWeek.Thursday, userSettings.HoursThursday);
            hoursPerDayDictionary.Add(DayOfWeek.Friday, userSettings.HoursFriday);
            hoursPerDayDictionary.Add(DayOfWeek.Saturday, userSettings.HoursSaturday);
            // Times arrive as JSON date text. Text without a number in parentheses becomes
            // default(DateTime) instead of failing.
            return new AppSettings
            {
                CanEnterHours = userSettings.CanEnterHours,
                WorkdayStartTime = BaseService.ConvertJsonDate2DateTime(userSettings.WorkdayStartTime),
                WorkdayEndTime = BaseService.ConvertJsonDate2DateTime(userSettings.WorkdayEndTime),
                LunchBreakStartTime = BaseService.ConvertJsonDate2DateTime(userSettings.LunchBreakStartTime),
                LunchBreakEndTime = BaseService.ConvertJsonDate2DateTime(userSettings.LunchBreakEndTime),
                WorkhoursPerDay = hoursPerDayDictionary,
                CanBookHoursInAdvance = settingsResult.Data.GlobalSettings.CanBookHoursInAdvance,
                IsDescriptionCompulsory = settingsResult.Data.GlobalSettings.IsDescriptionCompulsory,
                ShowProjectsFinder = settingsResult.Data.GlobalSettings.ShowProjectsFinder
            };
        }
    }
}
