/*
 * Fetches the hours a user booked in a date range and groups them per registration day. The date
 * range is added as text parameters on top of the base credentials. GetParsedResult turns each
 * returned entry into a BookedHoursItem filed under its day. urlParams must be
 * BookedHoursUrlParams; otherwise the cast in GetTextualUrlParams yields null and the request
 * throws before any fetch.
 */
using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.ServiceParameters;
using Jalvilia.Urenadministratie.Services.Response;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalvilia.Urenadministratie.Services
{
    public class BookedHoursService : BaseService
    {
        protected const string UrlParameterFromDate = "startDate";
        protected const string UrlParameterUntilDate = "endDate";

        public BookedHoursService(bool deviceIsAndroid)
            : base(deviceIsAndroid)
        {
        }
        public override async Task<BaseResult> DoRequest(BaseUrlParams urlParams)
        {
            return await this.DoRequest<JsonBookedHoursResultWrapper>(urlParams);
        }
        protected override Dictionary<string, string> GetTextualUrlParams(BaseUrlParams urlParams)
        {
            var result = base.GetTextualUrlParams(urlParams);
            var bookedHoursUrlParams = urlParams as BookedHoursUrlParams;
            // Both bounds go as yyyy-MM-dd text under startDate and endDate.
            result.Add(BookedHoursService.UrlParameterFromDate, BaseService.ConvertDateTime2TextualDate(bookedHoursUrlParams.FromDate));
            result.Add(BookedHoursService.UrlParameterUntilDate, BaseService.ConvertDateTime2TextualDate(bookedHoursUrlParams.UntilDate));
            return result;
        }
        protected override BaseResult GetParsedResult(JsonResultWrapper jsonResponse)
        {
            var bookedHoursResult = jsonResponse as JsonBookedHoursResultWrapper;
            var bookedHoursPerDay = new Dictionary<DateTime, List<BookedHoursItem>>();
            foreach (var bookedHoursData in bookedHoursResult.Data)
            {
                // Empty start or stop text gives null instead of a parsed time. The int casts
                // truncate the double hours and minutes, so 7.9 hours becomes 7.
                var bookedHoursItem = new BookedHoursItem
                {
                    ID = bookedHoursData.ID,
                    ProjectTitle = bookedHoursData.ProjectCaption,
                    Description = bookedHoursData.Description,
                    StartTime = string.IsNullOrEmpty(bookedHoursData.StartTime) ? default(DateTime?) : BaseService.ConvertJsonDate2DateTime(bookedHoursData.StartTime),
                    StopTime = string.IsNullOrEmpty(bookedHoursData.StopTime) ? default(DateTime?) : BaseService.ConvertJsonDate2DateTime(bookedHoursData.StopTime),
                    DurationHours = (int)bookedHoursData.Hours,
                    DurationMinutes = (int)bookedHoursData.Minutes,
                    DistanceKilometers = bookedHoursData.Kilometers
                };
                // A registration date that cannot be parsed becomes default(DateTime). All such
                // entries therefore end up together under that one key.
                var dayDate = BaseService.ConvertJsonDate2DateTime(bookedHoursData.RegistrationDate);
                // The first entry for a day creates its list; later entries for the same day are
                // appended in reply order.
                if (bookedHoursPerDay.ContainsKey(dayDate))
                {
                    bookedHoursPerDay[dayDate].Add(bookedHoursItem);
                }
                else
                {
                    var newDayBookedHoursCollection = new List<BookedHoursItem>();
                    newDayBookedHoursCollection.Add(bookedHoursItem);
                    bookedHoursPerDay.Add(dayDate, newDayBookedHoursCollection);
                }
            }
            return new BookedHours { BookedHoursPerDay = bookedHoursPerDay };
        }
    }
}
