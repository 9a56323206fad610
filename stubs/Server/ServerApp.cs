// Stands in for the project's REST and image-upload servers: routes and settings.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Server;

public static class ServerApp
{
    static readonly Dictionary<string, string> Sections = new()
    {
        ["track"] = "piste", ["globals"] = "globales", ["colors"] = "couleurs",
        ["grids"] = "grilles", ["posts"] = "poteaux", ["accessories"] = "accessoires"
    };

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            builder.WebHost.UseUrls("http://127.0.0.1:5080");
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.Services.AddSingleton<Store>();
        builder.Services.ConfigureHttpJsonOptions(o =>
        {
            o.SerializerOptions.PropertyNamingPolicy = null;
            o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
        });
        var app = builder.Build();
        var config = app.Configuration;
        var store = app.Services.GetRequiredService<Store>();

        app.Use(async (ctx, next) =>
        {
            if (ctx.Request.Path.Value.Contains("//"))
                ctx.Request.Path = Regex.Replace(ctx.Request.Path.Value, "/{2,}", "/");
            if (!ctx.Request.Path.StartsWithSegments("/images")
                && ctx.Request.Headers.Authorization.ToString() != "Bearer " + (config["API_TOKEN"] ?? "YOUR_API_TOKEN"))
            {
                await Erreur(401, "unauthorized").ExecuteAsync(ctx);
                return;
            }
            await next();
        });
        app.UseRouting();

        var api = app.MapGroup("/api");

        api.MapGet("/version", () => Results.Json(new
        {
            bActif = Vrai(config["ACTIF"]), result = config["VERSION"] ?? "1.0",
            videoAide = config["VIDEO_AIDE"] ?? "", bPlatines = Vrai(config["PLATINES"])
        }));

        api.MapPost("/project/desktop/save", async (HttpRequest req) =>
        {
            if (await Corps(req) is not JsonObject o)
                return Erreur(400, "invalid JSON");
            var (projet, existait) = store.CreerProjet(Texte(o["nom"]), Texte(o["telephone"]), Texte(o["cp"]),
                Texte(o["ville"]), Store.Entier(o["societe"]) ?? 0, Store.Entier(o["bAdmin"]) ?? 0);
            return Results.Json(new
            {
                status = existait ? "PENDING" : "OK", result = existait ? "code sent by SMS" : "created",
                id_projet = projet.Id, code_projet = projet.Code
            });
        });

        api.MapGet("/codes", (HttpRequest req) =>
        {
            int n = store.EnvoyerCodes(req.Query["telephone"], req.Query["cp"], req.Query.ContainsKey("ville"));
            return Results.Json(new { status = "OK", result = $"{n} code(s) sent" });
        });

        api.MapGet("/variant", (HttpRequest req) => store.OuvrirCode(req.Query["code"]) is JsonObject r
            ? Results.Json(new { result = r }) : Erreur(404, "unknown code"));

        api.MapGet("/project", (HttpRequest req) => !int.TryParse(req.Query["id_projet"], out var id) ? Erreur(400, "id_projet")
            : store.LireProjet(id) is JsonObject r ? Results.Json(new { result = r }) : Erreur(404, "unknown project"));

        api.MapGet("/findVariants", (HttpRequest req) => !int.TryParse(req.Query["id_projet"], out var id) ? Erreur(400, "id_projet")
            : Results.Json(new { result = store.ListerVariantes(id) }));

        foreach (var (section, cle) in Sections)
        {
            bool liste = section is "grids" or "posts" or "accessories";
            api.MapPost($"/project/{section}/save", async (HttpRequest req) =>
            {
                if (await Corps(req) is not JsonObject o || Store.Entier(o["id_projet"]) is not int id)
                    return Erreur(400, "invalid JSON or id_projet");
                var donnees = o[cle];
                if (liste ? donnees is not (null or JsonArray) : donnees is not JsonObject)
                    return Erreur(400, "invalid " + cle);
                store.Enregistrer(id, section, donnees);
                return Results.Json(new { status = "OK", result = "OK" });
            });
            api.MapGet($"/{section}", (HttpRequest req) => !int.TryParse(req.Query["id_projet"], out var id) ? Erreur(400, "id_projet")
                : store.Section(id, section) is JsonNode r ? Results.Json(new { result = r }) : Erreur(404, "never saved"));
        }

        api.MapPost("/project/variant/save", async (HttpRequest req) =>
        {
            if (!req.HasFormContentType)
                return Erreur(400, "form expected");
            var form = await req.ReadFormAsync();
            if (!int.TryParse(form["id_parent"], out var parent))
                return Erreur(400, "id_parent");
            var variante = store.CreerVariante(parent, form["nom"], form["telephone"], form["cp"], form["ville"],
                int.TryParse(form["societe"], out var societe) ? societe : null);
            return variante == null ? Erreur(404, "unknown project") : Results.Json(new { status = "OK", result = variante.Id.ToString() });
        });

        foreach (var chemin in new[] { "/api/send-image-email", "/api/api/send-image-email" })
            app.MapPost(chemin, async (HttpRequest req) =>
            {
                if (await Corps(req) is not JsonObject o || Texte(o["email"]) is not string email || !email.Contains('@'))
                    return Erreur(400, "ERROR invalid e-mail");
                store.Envoyer($"EMAIL to {email}: {Texte(o["imgURL"])} ({Texte(o["Ville"])}, {Texte(o["nom"])})");
                return Results.Json(new { status = "OK", result = "sent" });
            });

        foreach (var prefixe in new[] { "", "/api" })
            foreach (var miniature in new[] { false, true })
                app.MapPost(prefixe + (miniature ? "/upload/project" : "/upload"), async (HttpRequest req) =>
                {
                    if (!req.HasFormContentType)
                        return Erreur(400, "multipart form expected");
                    var form = await req.ReadFormAsync();
                    if (form.Files["file"] is not IFormFile fichier)
                        return Erreur(400, "missing file");
                    using var flux = new MemoryStream();
                    await fichier.CopyToAsync(flux);
                    int? id = miniature && int.TryParse(form["id_variante"], out var v) ? v : null;
                    string nom = store.AjouterImage(flux.ToArray(), fichier.ContentType, Path.GetExtension(fichier.FileName), id);
                    return Results.Json(new { status = "OK", result = $"{req.Scheme}://{req.Host}/images/{nom}" });
                });

        app.MapGet("/images/{nom}", (string nom, HttpResponse res) =>
        {
            if (store.Image(nom) is not { } image)
                return Erreur(404, "unknown image");
            res.Headers.XContentTypeOptions = "nosniff";
            return Results.File(image.Octets, image.Type);
        });

        return app;
    }

    public static string Adresse(WebApplication app) => app.Urls.First().TrimEnd('/');

    static bool Vrai(string valeur) => valeur == null || valeur.Trim().ToLowerInvariant() is "true" or "1" or "yes" or "on";

    static string Texte(JsonNode n) => n is JsonValue v && v.TryGetValue(out string s) ? s : n?.ToJsonString();

    static IResult Erreur(int code, string message) => Results.Json(new { status = "ERROR", result = message }, statusCode: code);

    static async Task<JsonNode> Corps(HttpRequest req)
    {
        try { return await JsonNode.ParseAsync(req.Body); }
        catch (JsonException) { return null; }
    }
}
