// Stand-in for the hours registration web service that the app talks to (it can't be had here):
// an ASP.NET Core app on Kestrel that answers the app's calls over HTTPS (the dev certificate) from
// the seed data in data.json, or the file given with --data. Bookings added, changed or removed
// stay so for the life of the process. Start: dotnet run --project stubs/WebService -- --urls https://localhost:5443
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("https://localhost:5443");
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

string dataFile = builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
var seed = JsonSerializer.Deserialize<SeedData>(File.ReadAllText(dataFile), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
var service = new HoursRegistrationService(seed);

var app = builder.Build();
// Every call is a POST with form fields; some values come in the query string.
app.MapPost("/Api/{area}/{action}", async (HttpRequest request, string action) =>
{
    IFormCollection form = request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;
    string Value(string name) => form.TryGetValue(name, out var v) ? v.ToString() : request.Query[name].ToString();
    return Results.Text(service.Answer(action, Value), "application/json");
});
app.Run();

class HoursRegistrationService
{
    const int ErrorInput = 1, ErrorLoginFailed = 2, ErrorNotFound = 3;

    readonly SeedData data;
    readonly List<Booking> bookings;
    int lastBookingId;

    public HoursRegistrationService(SeedData data)
    {
        this.data = data;
        bookings = data.Bookings.Select(b => new Booking
        {
            Id = b.Id, User = b.User, Date = DateTime.Today.AddDays(-b.DaysAgo),
            Start = Time(b.Start), Stop = Time(b.Stop), Hours = b.Hours, Minutes = b.Minutes, Kilometers = b.Kilometers,
            Description = b.Description, TaskId = b.Task, ProjectId = b.Project, CompanyId = b.Company, WorkCodeId = b.WorkCode
        }).ToList();
        lastBookingId = bookings.Count == 0 ? 0 : bookings.Max(b => b.Id);
    }

    public string Answer(string action, Func<string, string> value)
    {
        lock (this)
        {
            User user = data.Users.FirstOrDefault(u => u.Username == value("username") && u.Password == value("password")
                && (action == "MakeHourRegistrations" || u.EmployeeGuid == value("userGuid")));
            if (user == null)
                return Error(ErrorLoginFailed, action == "MakeHourRegistrations" ? "Gebruikersnaam of wachtwoord is onjuist." : "U bent niet (meer) ingelogd.");
            try
            {
                return action switch
                {
                    "MakeHourRegistrations" => Ok(new JsonObject { ["version"] = data.Version, ["employeeGuid"] = user.EmployeeGuid }),
                    "GetUserSettings" => Ok(Settings(user)),
                    "GetRegistrations" => Ok(new JsonArray(bookings
                        .Where(b => b.User == user.Username && b.Date >= Date(value("startDate")) && b.Date <= Date(value("endDate")))
                        .OrderBy(b => b.Date).ThenBy(b => b.Start).Select(Registration).ToArray())),
                    "GetHourRegistrationDetails" => Ok(Details(Find(user, value("urenregistratieID")))),
                    "AddHourRegistration" => Save(user, new Booking { Id = ++lastBookingId, User = user.Username }, value, true),
                    "EditHourRegistration" => Save(user, Find(user, value("urenregistratieID")), value, false),
                    "DeleteHourRegistration" => Delete(Find(user, value("registrationID"))),
                    "GetProjects" => Ok(new JsonArray(data.Projects
                        .Where(p => value("soort") == "eigen" ? p.Members.Contains(user.Username) : p.Type == value("soort"))
                        .Where(p => value("zoekterm") == "" || $"{p.Name} {p.Code}".Contains(value("zoekterm"), StringComparison.OrdinalIgnoreCase))
                        .Select(ProjectJson).ToArray())),
                    "GetDiversProjects" => Ok(new JsonArray(data.Companies.Select(c => new JsonObject
                        { ["Bedrijf_rg"] = c.Id, ["Bedrijfsnaam"] = c.Name, ["Werkcodes"] = WorkCodes(c.WorkCodes, c.DefaultWorkCode) }).ToArray())),
                    "GetJobs" => Ok(new JsonArray(data.Tasks
                        .Where(t => t.Employees.Contains(user.Username) && DateTime.Today.AddDays(t.From) <= Date(value("datum")) && Date(value("datum")) <= DateTime.Today.AddDays(t.Until))
                        .Select(TaskJson).ToArray())),
                    _ => Error(ErrorNotFound, $"Onbekende functie {action}.")
                };
            }
            catch (ServiceException e)
            {
                return Error(e.Code, e.Message);
            }
        }
    }

    JsonObject Settings(User user)
    {
        var userSettings = new JsonObject();
        foreach (var (name, setting) in user.Settings)
            userSettings[name] = setting.ValueKind == JsonValueKind.String
                ? JsonDate(DateTime.Today + Time(setting.GetString()).Value) : JsonValue.Create(setting);
        return new JsonObject { ["UserSettings"] = userSettings, ["GlobalSettings"] = JsonSerializer.SerializeToNode(user.GlobalSettings) };
    }

    Booking Find(User user, string id) =>
        bookings.FirstOrDefault(b => b.User == user.Username && b.Id.ToString() == id)
        ?? throw new ServiceException(ErrorNotFound, "Urenregistratie niet gevonden.");

    string Delete(Booking booking)
    {
        bookings.Remove(booking);
        return Ok(new JsonObject { ["response"] = "Urenregistratie is verwijderd." });
    }

    string Save(User user, Booking booking, Func<string, string> value, bool isNew)
    {
        DateTime date = Date(value("boekDatum"));
        if (date > DateTime.Today && !user.GlobalSettings.UrenboekenVooruit)
            throw new ServiceException(ErrorInput, "Uren vooruit boeken is niet toegestaan.");
        if (user.GlobalSettings.OmschrijvingVerplicht && value("description") == "")
            throw new ServiceException(ErrorInput, "Een omschrijving is verplicht.");

        string companyId = value("bedrijfRef"), projectId = value("projectGuid"), taskId = value("taskGuid");
        IEnumerable<string> workCodes;
        if (companyId != "")
        {
            workCodes = (data.Companies.FirstOrDefault(c => c.Id == companyId) ?? throw new ServiceException(ErrorNotFound, "Bedrijf niet gevonden.")).WorkCodes;
            projectId = taskId = null;
        }
        else
        {
            Project project = data.Projects.FirstOrDefault(p => p.Id == projectId) ?? throw new ServiceException(ErrorNotFound, "Project niet gevonden.");
            if (taskId != "" && !data.Tasks.Any(t => t.Id == taskId && t.Project == projectId))
                throw new ServiceException(ErrorNotFound, "Taak niet gevonden.");
            workCodes = project.WorkCodes;
            companyId = null;
            taskId = taskId == "" ? null : taskId;
        }
        if (!workCodes.Contains(value("workCodeGuid")))
            throw new ServiceException(ErrorInput, "Deze werkcode hoort niet bij de keuze.");

        TimeSpan? start = null, stop = null;
        int hours = 0, minutes = 0;
        if (value("startTime") != "")
        {
            start = Time(value("startTime"));
            stop = Time(value("stopTime"));
            if (stop < start)
                throw new ServiceException(ErrorInput, "De eindtijd moet na de begintijd liggen.");
        }
        else if (!int.TryParse(value("hours"), out hours) || !int.TryParse(value("minutes"), out minutes) || hours < 0 || minutes < 0 || minutes > 59)
            throw new ServiceException(ErrorInput, "Ongeldig aantal uren of minuten.");
        int? kilometers = null;
        if (value("kilometers") != "")
            kilometers = int.TryParse(value("kilometers"), out int km) && km >= 0 ? km : throw new ServiceException(ErrorInput, "Ongeldig aantal kilometers.");

        booking.Date = date; booking.Start = start; booking.Stop = stop; booking.Hours = hours; booking.Minutes = minutes;
        booking.Kilometers = kilometers; booking.Description = value("description");
        booking.TaskId = taskId; booking.ProjectId = projectId; booking.CompanyId = companyId; booking.WorkCodeId = value("workCodeGuid");
        if (isNew)
            bookings.Add(booking);
        return Ok(new JsonObject { ["response"] = isNew ? "Urenregistratie is toegevoegd." : "Urenregistratie is gewijzigd." });
    }

    JsonObject Registration(Booking b)
    {
        TimeSpan duration = b.Duration;
        Project project = data.Projects.FirstOrDefault(p => p.Id == b.ProjectId);
        return new JsonObject
        {
            ["ID"] = b.Id,
            ["StartTime"] = b.Start.HasValue ? JsonDate(b.Date + b.Start.Value) : null,
            ["StopTime"] = b.Stop.HasValue ? JsonDate(b.Date + b.Stop.Value) : null,
            ["Hours"] = (int)duration.TotalHours,
            ["Minutes"] = duration.Minutes,
            ["Kilometers"] = b.Kilometers,
            ["RegistrationDate"] = JsonDate(b.Date),
            ["Description"] = b.Description,
            ["ProjectGuid"] = b.ProjectId,
            ["ProjectCaption"] = project?.Name ?? data.Companies.FirstOrDefault(c => c.Id == b.CompanyId)?.Name,
            ["TaskGuid"] = b.TaskId,
            ["TaskCaption"] = data.Tasks.FirstOrDefault(t => t.Id == b.TaskId)?.Caption,
            ["WorkCodeGuid"] = b.WorkCodeId
        };
    }

    JsonObject Details(Booking b)
    {
        JsonObject details = Registration(b);
        Company company = data.Companies.FirstOrDefault(c => c.Id == b.CompanyId);
        details["Bedrijf_rg"] = b.CompanyId ?? "";
        details["Bedrijfsnaam"] = company?.Name;
        if (b.TaskId != null)
            details["Task"] = TaskJson(data.Tasks.First(t => t.Id == b.TaskId));
        else if (company != null)
            details["Project"] = new JsonObject { ["Project_Rg"] = "", ["Bedrijfsnaam"] = company.Name, ["Werkcodes"] = WorkCodes(company.WorkCodes, company.DefaultWorkCode) };
        else
            details["Project"] = ProjectJson(data.Projects.First(p => p.Id == b.ProjectId));
        return details;
    }

    JsonObject ProjectJson(Project p) => new JsonObject
    {
        ["Project_Rg"] = p.Id,
        ["Bedrijf_rg"] = p.Company ?? "",
        ["Werkcodes"] = WorkCodes(p.WorkCodes, p.DefaultWorkCode),
        ["Bedrijfsnaam"] = data.Companies.FirstOrDefault(c => c.Id == p.Company)?.Name ?? "",
        ["ProjectType"] = p.Type,
        ["ProjectNaam"] = p.Name,
        ["ProjectId"] = p.Code
    };

    JsonObject TaskJson(TaskSeed t)
    {
        Project project = data.Projects.First(p => p.Id == t.Project);
        return new JsonObject
        {
            ["Taak_rg"] = t.Id,
            ["Project_rg"] = t.Project,
            ["Werkcodes"] = WorkCodes(project.WorkCodes, project.DefaultWorkCode),
            ["Caption"] = t.Caption,
            ["Bedrijfsnaam"] = data.Companies.FirstOrDefault(c => c.Id == project.Company)?.Name ?? "",
            ["ProjectType"] = project.Type,
            ["TotUrenGepland"] = t.Planned,
            ["TotUrenGeboekt"] = bookings.Where(b => b.TaskId == t.Id).Sum(b => b.Duration.TotalHours)
        };
    }

    JsonArray WorkCodes(IEnumerable<string> ids, string defaultId) => new JsonArray(ids
        .Select(id => data.WorkCodes.First(w => w.Id == id))
        .Select(w => (JsonNode)new JsonObject
        {
            ["Werkcode_rg"] = w.Id, ["WerkcodeNaam"] = w.Name, ["KmBoeken"] = w.Kilometers, ["DefaultWC"] = w.Id == defaultId ? "1" : "0"
        }).ToArray());

    static TimeSpan? Time(string hoursMinutes) =>
        string.IsNullOrEmpty(hoursMinutes) ? null
        : TimeSpan.TryParseExact(hoursMinutes, @"hh\:mm", CultureInfo.InvariantCulture, out TimeSpan time) ? time
        : throw new ServiceException(ErrorInput, $"Ongeldige tijd {hoursMinutes}.");

    static DateTime Date(string date) =>
        DateTime.TryParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime day) ? day
        : throw new ServiceException(ErrorInput, $"Ongeldige datum {date}.");

    // Local date and time as /Date(ms)/, milliseconds since 1970 UTC.
    static string JsonDate(DateTime local) => $"/Date({new DateTimeOffset(local).ToUnixTimeMilliseconds()})/";

    static string Ok(JsonNode data) => Wrap(data is JsonArray list ? list.Count : 1, data);

    static string Error(int code, string message) => Wrap(0, new JsonObject { ["errorcode"] = code, ["error"] = message });

    static string Wrap(int count, JsonNode data) => new JsonObject
    {
        ["timestamp"] = JsonDate(DateTime.Now), ["totalNumberOfRecords"] = count, ["data"] = data
    }.ToJsonString();
}

class ServiceException(int code, string message) : Exception(message)
{
    public int Code { get; } = code;
}

class Booking
{
    public int Id;
    public string User, Description, TaskId, ProjectId, CompanyId, WorkCodeId;
    public DateTime Date;
    public TimeSpan? Start, Stop;
    public int Hours, Minutes;
    public int? Kilometers;

    public TimeSpan Duration => Start.HasValue ? Stop.Value - Start.Value : new TimeSpan(Hours, Minutes, 0);
}

class SeedData
{
    public string Version { get; set; }
    public List<User> Users { get; set; }
    public List<WorkCode> WorkCodes { get; set; }
    public List<Company> Companies { get; set; }
    public List<Project> Projects { get; set; }
    public List<TaskSeed> Tasks { get; set; }
    public List<BookingSeed> Bookings { get; set; }
}

class User
{
    public string Username { get; set; }
    public string Password { get; set; }
    public string EmployeeGuid { get; set; }
    // UserSettings as the app reads them; times as HH:mm.
    public Dictionary<string, JsonElement> Settings { get; set; }
    public GlobalSettings GlobalSettings { get; set; }
}

class GlobalSettings
{
    public bool UrenboekenVooruit { get; set; }
    public bool OmschrijvingVerplicht { get; set; }
    public bool ToonProjectenZoeker { get; set; }
}

class WorkCode
{
    public string Id { get; set; }
    public string Name { get; set; }
    public bool Kilometers { get; set; }
}

class Company
{
    public string Id { get; set; }
    public string Name { get; set; }
    public List<string> WorkCodes { get; set; }
    public string DefaultWorkCode { get; set; }
}

class Project
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    // klant, intern or beheer; "eigen" are the projects of which the user is a member.
    public string Type { get; set; }
    public string Company { get; set; }
    public List<string> Members { get; set; } = new List<string>();
    public List<string> WorkCodes { get; set; }
    public string DefaultWorkCode { get; set; }
}

class TaskSeed
{
    public string Id { get; set; }
    public string Project { get; set; }
    public string Caption { get; set; }
    // Open from and until these days, counted from today.
    public int From { get; set; }
    public int Until { get; set; }
    public double Planned { get; set; }
    public List<string> Employees { get; set; }
}

class BookingSeed
{
    public int Id { get; set; }
    public string User { get; set; }
    public int DaysAgo { get; set; }
    public string Start { get; set; }
    public string Stop { get; set; }
    public int Hours { get; set; }
    public int Minutes { get; set; }
    public int? Kilometers { get; set; }
    public string Description { get; set; }
    public string Task { get; set; }
    public string Project { get; set; }
    public string Company { get; set; }
    public string WorkCode { get; set; }
}
