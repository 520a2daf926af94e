// Stand-in for the email service's web API (../../../shared/DESIGN.md): accounts, categories and
// fields come from seed.json; members live in memory.
using System.Text;
using System.Text.Json;

var accounts = JsonSerializer.Deserialize<List<Account>>(
    File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), JsonSerializerOptions.Web)!;
var app = WebApplication.Create(args);
Account Of(HttpContext http) => (Account)http.Items["account"]!;

// Every request names the account first and carries its login as HTTP Basic authentication.
var api = app.MapGroup("/{account}").AddEndpointFilter(async (context, next) =>
{
    var http = context.HttpContext;
    var header = http.Request.Headers.Authorization.ToString();
    var login = header.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(header[6..])) : "";
    var account = accounts.FirstOrDefault(a => a.Name == (string?)http.GetRouteValue("account") && a.UserName + ":" + a.Password == login);
    if (account == null)
    {
        return Results.Unauthorized();
    }

    http.Items["account"] = account;
    return await next(context);
});
api.MapGet("/login", () => Results.Ok());
api.MapGet("/categories", (HttpContext http) => Of(http).Categories);
api.MapGet("/fields", (HttpContext http) => Of(http).Fields);
api.MapGet("/members/{memberId:long}", (HttpContext http, long memberId) =>
    Of(http).Members.TryGetValue(memberId, out var member) ? Results.Ok(member) : Results.NotFound());
api.MapGet("/categories/{categoryId:long}/members/{memberId:long}", (HttpContext http, long categoryId, long memberId) =>
    Of(http).InCategory.Contains((categoryId, memberId)) ? Results.Ok() : Results.NotFound());

// Creates or updates a member: by MemberID when given, else by EmailAddress, else a new one.
api.MapPut("/categories/{categoryId:long}/members", (HttpContext http, long categoryId, Dictionary<string, string> fields) =>
{
    var account = Of(http);
    lock (account)
    {
        if (!account.Categories.Any(c => c.Id == categoryId))
        {
            return Results.NotFound();
        }

        fields.TryGetValue("EmailAddress", out var email);
        long id = 0;
        if (fields.TryGetValue("MemberID", out var given))
        {
            if (!long.TryParse(given, out id) || !account.Members.ContainsKey(id))
            {
                return Results.NotFound();
            }
        }
        else
        {
            id = account.Members.FirstOrDefault(m => !string.IsNullOrEmpty(email) && m.Value.GetValueOrDefault("EmailAddress") == email).Key;
        }

        if (id == 0)
        {
            if (string.IsNullOrEmpty(email))
            {
                return Results.BadRequest("A new member needs an EmailAddress.");
            }

            id = account.Members.Count + 1;
            account.Members[id] = new Dictionary<string, string> { ["MemberID"] = id.ToString() };
        }

        var member = account.Members[id];
        foreach (var (name, value) in fields)
        {
            member[name] = value;
        }

        account.InCategory.Add((categoryId, id));
        return Results.Ok(member);
    }
});
app.Run();

record Category(long Id, string Name);

record MemberField(string Name, string DisplayName, bool IsVisible);

record Account(string Name, string UserName, string Password, List<Category> Categories, List<MemberField> Fields)
{
    public Dictionary<long, Dictionary<string, string>> Members { get; } = new();

    public HashSet<(long, long)> InCategory { get; } = new();
}
