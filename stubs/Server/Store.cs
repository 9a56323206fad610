// Stands in for the project's REST server: the in-memory store of projects, sections, images and sent messages.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Server;

public class Store
{
    public class Projet
    {
        public int Id, Parent, Societe, BAdmin;
        public string Code, Nom, Telephone, Cp, Ville;
        public bool EnAttente;
        public DateTime Creation;
    }

    public readonly List<string> Outbox = new();

    static readonly HashSet<string> Drapeaux = new()
    {
        "PFLibre", "QuartOuDemi", "bRemplirPiste",
        "bVolley", "bButBresilienGauche", "bButBresilienDroite", "bPareFilet", "bPanierBasketLateralGauche",
        "bPanierBasketLateralDroite", "bFiletToit", "bAnglesDansPalissade", "bPlatine", "bEntretoise",
        "bPanierBasketPrincipalGauche", "bPanierBasketPrincipalDroite", "bGrillesButPrincipalGauche",
        "bGrillesButPrincipalDroite", "bPoteauxGalva",
        "bPareFiletSet", "bDouble", "bPareBallon"
    };

    const string Alphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

    readonly object verrou = new();
    readonly Dictionary<int, Projet> projets = new();
    readonly Dictionary<(int, string), JsonNode> sections = new();
    readonly Dictionary<string, (byte[] Octets, string Type)> images = new();
    int dernierId, derniereImage;

    public void Envoyer(string ligne)
    {
        lock (verrou)
        {
            Outbox.Add(ligne);
            Console.WriteLine(ligne);
        }
    }

    public static string Telephone(string tel) => "+" + new string((tel ?? "").Where(char.IsAsciiDigit).ToArray());

    public static string CodePostal(string cp)
    {
        cp = (cp ?? "").Trim();
        return cp.Length > 0 && cp.Length < 5 && cp.All(char.IsAsciiDigit) ? cp.PadLeft(5, '0') : cp;
    }

    public (Projet Projet, bool Existait) CreerProjet(string nom, string telephone, string cp, string ville, int societe, int bAdmin)
    {
        lock (verrou)
        {
            bool existait = Bases(telephone, cp).Any();
            string code;
            do code = new string(Enumerable.Range(0, 6).Select(_ => Alphabet[Random.Shared.Next(Alphabet.Length)]).ToArray());
            while (projets.Values.Any(p => p.Code == code));
            var projet = new Projet
            {
                Id = ++dernierId, Code = code, Nom = nom, Telephone = telephone, Cp = cp, Ville = ville,
                Societe = societe, BAdmin = bAdmin, EnAttente = existait, Creation = DateTime.Now
            };
            projets[projet.Id] = projet;
            if (existait)
                Envoyer($"SMS {Telephone(telephone)}: code {code}");
            return (projet, existait);
        }
    }

    public Projet CreerVariante(int idParent, string nom, string telephone, string cp, string ville, int? societe)
    {
        lock (verrou)
        {
            if (!projets.TryGetValue(idParent, out var parent))
                return null;
            if (parent.Parent > 0)
                parent = projets[parent.Parent];
            var variante = new Projet
            {
                Id = ++dernierId, Parent = parent.Id, Nom = nom ?? parent.Nom, Telephone = telephone ?? parent.Telephone,
                Cp = cp ?? parent.Cp, Ville = ville ?? parent.Ville, Societe = societe ?? parent.Societe,
                BAdmin = parent.BAdmin, Creation = DateTime.Now
            };
            projets[variante.Id] = variante;
            return variante;
        }
    }

    public int EnvoyerCodes(string telephone, string cp, bool enAttente = false)
    {
        lock (verrou)
        {
            var codes = Bases(telephone, cp).Where(p => !enAttente || p.EnAttente).Select(p => p.Code).ToList();
            if (codes.Count > 0)
                Envoyer($"SMS {Telephone(telephone)}: code{(codes.Count > 1 ? "s" : "")} {string.Join(", ", codes)}");
            return codes.Count;
        }
    }

    public JsonObject OuvrirCode(string code)
    {
        lock (verrou)
        {
            code = (code ?? "").Trim().ToUpperInvariant();
            var projet = projets.Values.FirstOrDefault(p => p.Parent == 0 && p.Code == code);
            if (projet == null)
                return null;
            projet.EnAttente = false;
            var derniere = Variantes(projet.Id).LastOrDefault() ?? projet;
            return new JsonObject { ["id_variante"] = derniere.Id, ["id_projet"] = projet.Id };
        }
    }

    public JsonObject LireProjet(int id)
    {
        lock (verrou)
        {
            if (!projets.TryGetValue(id, out var p))
                return null;
            return new JsonObject
            {
                ["ville"] = p.Ville, ["CP"] = p.Cp, ["telephone"] = p.Telephone, ["nom"] = p.Nom,
                ["societe"] = p.Societe.ToString(CultureInfo.InvariantCulture), ["id_projet_parent"] = p.Parent,
                ["nb_variantes"] = Variantes(p.Parent > 0 ? p.Parent : p.Id).Count()
            };
        }
    }

    public JsonArray ListerVariantes(int id)
    {
        lock (verrou)
        {
            if (projets.TryGetValue(id, out var p) && p.Parent > 0)
                id = p.Parent;
            return new JsonArray(Variantes(id).Select(v => (JsonNode)new JsonObject
            {
                ["id"] = v.Id, ["formatted_date"] = v.Creation.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)
            }).ToArray());
        }
    }

    public void Enregistrer(int id, string section, JsonNode donnees)
    {
        lock (verrou)
        {
            if (donnees == null)
                sections.Remove((id, section));
            else
                sections[(id, section)] = donnees.DeepClone();
        }
    }

    public JsonNode Section(int id, string section)
    {
        lock (verrou)
        {
            if (sections.TryGetValue((id, section), out var donnees))
                return Lire(donnees);
            return section switch
            {
                "track" or "globals" => null,
                "colors" => new JsonObject
                {
                    ["raquette"] = 4, ["terrain"] = 4, ["poteaux"] = 10, ["acier"] = 8, ["bois"] = 0, ["plastique"] = 0, ["piste"] = 0
                },
                _ => new JsonArray()
            };
        }
    }

    public string AjouterImage(byte[] octets, string type, string extension, int? idVariante)
    {
        lock (verrou)
        {
            extension = (extension ?? "").ToLowerInvariant();
            if (extension.Length is < 2 or > 5 || !extension[1..].All(char.IsAsciiLetterOrDigit))
                extension = ".png";
            string nom = (idVariante is int id ? $"projet{id}" : $"capture{++derniereImage}") + extension;
            images[nom] = (octets, type != null && type.StartsWith("image/") ? type : "application/octet-stream");
            return nom;
        }
    }

    public (byte[] Octets, string Type)? Image(string nom)
    {
        lock (verrou)
            return images.TryGetValue(nom, out var image) ? image : null;
    }

    public static int? Entier(JsonNode n) => n is not JsonValue v ? null
        : v.TryGetValue(out int i) ? i
        : v.TryGetValue(out bool b) ? (b ? 1 : 0)
        : v.TryGetValue(out string s) && int.TryParse(s, out i) ? i
        : null;

    IEnumerable<Projet> Bases(string telephone, string cp) => projets.Values.Where(p => p.Parent == 0
        && Telephone(p.Telephone) == Telephone(telephone) && CodePostal(p.Cp) == CodePostal(cp)).OrderBy(p => p.Id);

    IEnumerable<Projet> Variantes(int id) => projets.Values.Where(p => p.Parent == id).OrderBy(p => p.Id);

    static JsonNode Lire(JsonNode n) => n switch
    {
        JsonArray a => new JsonArray(a.Select(Lire).ToArray()),
        JsonObject o => new JsonObject(o.Select(kv => KeyValuePair.Create(kv.Key,
            Drapeaux.Contains(kv.Key) ? JsonValue.Create((Entier(kv.Value) ?? 0) != 0) : Lire(kv.Value)))),
        _ => n?.DeepClone()
    };
}
