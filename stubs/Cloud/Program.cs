// Stand-in for the salon's cloud service that the app calls (not served here): a minimal API on the
// SDK's ASP.NET Core, data in data.json beside it, booked appointments kept in memory.
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Options;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning).AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;
    o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
    o.SerializerOptions.Converters.Add(new JsonStringEnumConverter());
});
var app = builder.Build();
var json = app.Services.GetRequiredService<IOptions<Microsoft.AspNetCore.Http.Json.JsonOptions>>().Value.SerializerOptions;

var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), json);
var today = DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified);
var auth = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(data.Credential));
var salons = data.Salons.ToDictionary(s => s.Serial);
foreach (var s in data.Salons)
    foreach (var b in s.Appointments)
    {
        var error = Salon.Book(s, b, today.Add(b.Time), out var a);
        if (error != null) throw new InvalidDataException($"data.json appointment {b.Id}: {error}");
        s.Booked.Add(a);
    }

app.Use(async (ctx, next) =>
{
    if (ctx.Request.Headers.Authorization.ToString() != auth) { ctx.Response.StatusCode = 401; return; }
    if (ctx.GetRouteValue("serial") is string serial && !salons.ContainsKey(serial)) { ctx.Response.StatusCode = 500; return; }
    await next();
});

app.MapPost("/employee/{serial}/Login", (string serial, Login body) =>
{
    var e = salons[serial].Employees.FirstOrDefault(x => string.Equals(x.Code, body?.Username, StringComparison.OrdinalIgnoreCase) && x.Password == body?.Password);
    return e == null ? Results.StatusCode(401) : Results.Ok(e.Public());
});

app.MapGet("/customer/{serial}/Search", (string serial, string name = null) =>
{
    var found = string.IsNullOrWhiteSpace(name) ? [] : salons[serial].Customers.Where(c => c.FullName().Contains(name, StringComparison.OrdinalIgnoreCase)).ToList();
    return found.Count == 0 ? Results.NoContent() : Results.Ok(found);
});

app.MapGet("/appointment/{serial}/FetchTreatments", (string serial) => Results.Ok(salons[serial].Treatments));

app.MapPost("/appointment/{serial}/CreateAppointment", (string serial, HttpRequest req) =>
{
    var s = salons[serial];
    var q = req.Query;
    var ids = (q["treatments"].Count > 0 ? q["treatments"] : q["idTreatment"]).ToString();
    var b = new Booking
    {
        Id = Guid.NewGuid(),
        Treatments = ids.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(ToGuid).ToList(),
        IdEmployee = ToGuid(q["idEmployee"]),
        IdCustomer = q.ContainsKey("idCustomer") ? ToGuid(q["idCustomer"]) : null,
        CustomerName = q["customerName"], IndicatorGender = q["indicatorGender"], Telephone = q["telephone"], Email = q["email"],
        IsPreferred = string.Equals(q["isPreferred"], "true", StringComparison.OrdinalIgnoreCase),
        Remark = q["remark"],
    };
    var when = ParseIso(q["dateTime"], "yyyyMMdd'T'HHmmss");
    var error = Salon.Book(s, b, when ?? default, out var a) ?? (when == null ? "Ongeldige datum/tijd" : null);
    if (error != null) return Results.Ok(new Result { IsError = true, ErrorMessage = error });
    lock (s.Booked) s.Booked.Add(a);
    return Results.Ok(new Result { Value = a.Id.ToString() });
});

app.MapGet("/employee/{serial}/FetchEmployees", (string serial) => Results.Ok(salons[serial].Employees.Select(e => e.Public())));

app.MapGet("/employee/{serial}/FetchWorkTimes", (string serial, string date = null) =>
    ParseIso(date, "yyyyMMdd") is DateTime d
        ? Results.Ok(salons[serial].Employees.SelectMany(e => e.WorkTimes.Where(w => w.Days.Contains(d.DayOfWeek))
            .Select(w => new { IdEmployee = e.Id, Date = d, w.From, w.Untill, w.HoursBreak })))
        : Results.StatusCode(400));

app.MapGet("/appointment/{serial}/FetchAppointments", (string serial, string date = null) =>
{
    if (ParseIso(date, "yyyyMMdd") is not DateTime d) return Results.StatusCode(400);
    var s = salons[serial];
    lock (s.Booked) return Results.Ok(s.Booked.Where(a => a.Date == d).ToList());
});

app.MapGet("/appointment/{serial}/FetchBreaks", (string serial, string date = null) =>
    ParseIso(date, "yyyyMMdd") is DateTime d
        ? Results.Ok(d == today ? salons[serial].Breaks.Select(b => new { b.Id, b.IdEmployee, Date = today, b.TimeFrom, b.TimeUntill, b.IsTimeTableBreak }) : [])
        : Results.StatusCode(400));

app.Run();

static Guid ToGuid(string text) => Guid.TryParse(text, out var g) ? g : Guid.Empty;

static DateTime? ParseIso(string text, string format) =>
    text != null && text.Length >= format.Replace("'", "").Length
    && DateTime.TryParseExact(text[..format.Replace("'", "").Length], format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;

record Login(string Username, string Password);

class Data { public string Credential { get; set; } public List<Salon> Salons { get; set; } }

class Salon
{
    public string Serial { get; set; }
    public List<StaffMember> Employees { get; set; }
    public List<Customer> Customers { get; set; }
    public List<Treatment> Treatments { get; set; }
    public List<Booking> Appointments { get; set; }
    public List<DayBreak> Breaks { get; set; }
    [JsonIgnore] public List<Appointment> Booked { get; } = [];

    public static string Book(Salon s, Booking b, DateTime when, out Appointment a)
    {
        a = null;
        var ts = b.Treatments?.Select(id => s.Treatments.FirstOrDefault(t => t.Id == id)).ToList();
        if (ts == null || ts.Count == 0 || ts.Contains(null)) return "Onbekende of ontbrekende behandeling";
        if (!s.Employees.Any(e => e.Id == b.IdEmployee)) return "Onbekende medewerker";
        var c = b.IdCustomer == null ? null : s.Customers.FirstOrDefault(x => x.Id == b.IdCustomer);
        if (b.IdCustomer != null && c == null) return "Onbekende klant";
        if (b.IdCustomer == null && string.IsNullOrWhiteSpace(b.CustomerName)) return "Naam van de klant ontbreekt";
        var from = when.TimeOfDay;
        a = new Appointment
        {
            Id = b.Id, Customer = c, IdEmployee = b.IdEmployee, Remark = b.Remark, IsFromWebsite = b.IsFromWebsite, Date = when.Date,
            IdEmployeePreferred = b.IsPreferred ? b.IdEmployee : Guid.Empty,
            CustomerFullName = c?.FullName() ?? b.CustomerName,
            IndicatorGender = c?.IndicatorGender ?? (string.IsNullOrEmpty(b.IndicatorGender) ? '\0' : b.IndicatorGender[0]),
            CustomerTelephoneMobile = c == null ? b.Telephone : c.TelephoneMobile,
            CustomerEmail = c == null ? b.Email : c.Email,
            AppointmentTreatments = ts.Select((t, i) => new AppointmentTreatment
            {
                Id = Guid.NewGuid(), IdTreatment = t.Id, IdEmployee = b.IdEmployee, SequenceNumber = i + 1,
                TimeFrom = from, TimeUntill = from += TimeSpan.FromMinutes(t.Minutes), TreatmentDescription = t.Description, Color = t.Color,
            }).ToList(),
        };
        return null;
    }
}

class StaffMember
{
    public Guid Id { get; set; }
    public string FirstName { get; set; }
    public string Remark { get; set; }
    public int Sequence { get; set; }
    public string PictureUrl { get; set; }
    public string FunctionLevelCode { get; set; }
    public string Code { get; set; }
    public string Password { get; set; }
    public List<WeeklyTime> WorkTimes { get; set; } = [];
    public object Public() => new { Id, FirstName, Remark, Sequence, PictureUrl, FunctionLevelCode };
}

class WeeklyTime { public List<DayOfWeek> Days { get; set; } public TimeSpan From { get; set; } public TimeSpan Untill { get; set; } public double HoursBreak { get; set; } }

class DayBreak { public Guid Id { get; set; } public Guid IdEmployee { get; set; } public TimeSpan TimeFrom { get; set; } public TimeSpan TimeUntill { get; set; } public bool IsTimeTableBreak { get; set; } }

class Customer
{
    public Guid Id { get; set; }
    public char IndicatorGender { get; set; }
    public string FirstName { get; set; }
    public string MiddleName { get; set; }
    public string LastName { get; set; }
    public string Initials { get; set; }
    public string Street { get; set; }
    public string HouseNumber { get; set; }
    public string Zip { get; set; }
    public string City { get; set; }
    public string Country { get; set; }
    public string Email { get; set; }
    public string TelephoneMobile { get; set; }
    public string LastVisit { get; set; }
    public char? AgeGroup { get; set; }
    public string FullName() => (string.IsNullOrWhiteSpace(FirstName) ? Initials : FirstName) + " "
        + (string.IsNullOrWhiteSpace(MiddleName) ? "" : MiddleName + " ") + LastName;
}

class Treatment
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public int CodeSort { get; set; }
    public string Description { get; set; }
    public string Category { get; set; }
    public char IndicatorGender { get; set; }
    public int Sequence { get; set; }
    public int Price { get; set; }
    public int Minutes { get; set; }
    public string Color { get; set; }
}

class Booking
{
    public Guid Id { get; set; }
    public Guid IdEmployee { get; set; }
    public TimeSpan Time { get; set; }
    public List<Guid> Treatments { get; set; }
    public Guid? IdCustomer { get; set; }
    public string CustomerName { get; set; }
    public string IndicatorGender { get; set; }
    public string Telephone { get; set; }
    public string Email { get; set; }
    public bool IsPreferred { get; set; }
    public bool IsFromWebsite { get; set; }
    public string Remark { get; set; }
}

class Appointment
{
    public Guid Id { get; set; }
    public Customer Customer { get; set; }
    public string CustomerFullName { get; set; }
    public char IndicatorGender { get; set; }
    public string CustomerTelephoneMobile { get; set; }
    public string CustomerEmail { get; set; }
    public Guid IdEmployee { get; set; }
    public Guid IdEmployeePreferred { get; set; }
    public string AppointmentStatus { get; set; } = "B";
    public string Remark { get; set; }
    public bool IsFromWebsite { get; set; }
    public DateTime Date { get; set; }
    public DateTime DateCreation { get; set; } = DateTime.Today;
    public List<AppointmentTreatment> AppointmentTreatments { get; set; }
}

class AppointmentTreatment
{
    public Guid Id { get; set; }
    public Guid IdTreatment { get; set; }
    public Guid IdEmployee { get; set; }
    public int SequenceNumber { get; set; }
    public TimeSpan TimeFrom { get; set; }
    public TimeSpan TimeUntill { get; set; }
    public string TreatmentDescription { get; set; }
    public string Color { get; set; }
}

class Result { public bool IsError { get; set; } public string ErrorMessage { get; set; } public int? ErrorCode { get; set; } public string Value { get; set; } }
