/*
 * Test bench shared by every test class. The first Banc starts the in-memory server on a free
 * local port and keeps it in static fields for the rest of the run. Each new Banc then clears the
 * engine, resets every static field of the game assembly, re-runs each type initializer, points
 * SceneBuilder at the server, loads the scene and steps it once. Tests then call Run for command
 * lines, Attendre to run until idle, and Objet, Comp and Texte to look objects up. Because all of
 * this state is static, the assembly attribute turns off parallel test runs.
 */
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Banc d'essai : le serveur de remplacement en mémoire, puis la scène bâtie par le host et
// pilotée par les mêmes événements qu'un utilisateur.
public class Banc : IDisposable
{
    /// <summary>
    /// Shared by every Banc in the run. It is started on first use and never stopped here.
    /// </summary>
    static WebApplication serveur;
    public static string Adresse;
    public static Server.Store Store;
    public readonly StringWriter Sortie = new StringWriter();

    public Banc(string api = null)
    {
        if (serveur == null)
        {
            // Port 0 lets the operating system choose a free port, and the actual address is read
            // back once the server has started.
            serveur = Server.ServerApp.Build(new[] { "--urls=http://127.0.0.1:0" });
            // Blocks until the server is listening, since a constructor cannot await.
            serveur.StartAsync().GetAwaiter().GetResult();
            Adresse = Server.ServerApp.Adresse(serveur);
            Store = serveur.Services.GetRequiredService<Server.Store>();
        }
        Engine.Clear();
        // ConstructorInfo.Invoke ne relance pas un constructeur statique déjà passé : remise à zéro,
        // puis appel direct du .cctor.
        foreach (Type type in typeof(Global).Assembly.GetTypes())
        {
            // Static fields of open generic types cannot be set, and their initializers cannot be
            // run, so those types are skipped.
            if (type.ContainsGenericParameters) continue;
            // DeclaredOnly handles each type's own statics once, even when a base type declares
            // statics too.
            foreach (FieldInfo champ in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Constants are skipped because they cannot be set. readonly statics are left to
                // the initializer that follows. Value types get their default (int gives 0, bool
                // gives false), and reference types get null.
                if (!champ.IsLiteral && !champ.IsInitOnly)
                    champ.SetValue(null, champ.FieldType.IsValueType ? Activator.CreateInstance(champ.FieldType) : null);
            }
            if (type.TypeInitializer == null) continue;
            // The last argument lets the emitted IL call the type's non-public initializer, and
            // tying the method to the type's module gives it the same access.
            var cctor = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, type.Module, true);
            var il = cctor.GetILGenerator();
            il.Emit(System.Reflection.Emit.OpCodes.Call, type.TypeInitializer);
            il.Emit(System.Reflection.Emit.OpCodes.Ret);
            // Runs after the fields of this type have been reset, so the initializer writes fresh
            // values over the defaults.
            cctor.Invoke(null, null);
        }
        // Lines that the scene writes to Engine.Out, such as the motion stubs' "Motion …" lines,
        // are collected in Sortie, while the log is discarded.
        Engine.Out = Sortie;
        Engine.Log = TextWriter.Null;
        // api replaces the API base URL; by default it is the server address plus "/api/".
        SceneBuilder.ApiUrl = api ?? Adresse + "/api/";
        SceneBuilder.UploadUrl = Adresse + "/upload";
        SceneBuilder.DeepLinkKey = null;
        SceneBuilder.Load();
        // A single step runs once the scene has loaded, before any test command.
        Engine.Step();
    }

    public static void Configurer(string cle, string valeur)
    {
        // Configuration can be set before any test has built a bench: a throwaway Banc starts the
        // server. This also resets the statics and loads a scene.
        if (serveur == null) new Banc().Dispose();
        serveur.Configuration[cle] = valeur;
    }

    public string Run(params string[] lignes)
    {
        // Each call gets its own writer, so the result holds only this call's command output and
        // nothing from Sortie. An empty string means no command printed anything.
        var sortie = new StringWriter();
        foreach (string ligne in lignes)
        {
            Commands.Execute(ligne, sortie);
        }
        return sortie.ToString();
    }

    public void Attendre(float secondes = 30f)
    {
        Engine.RunUntilIdle(secondes);
    }

    public static GameObject Objet(string nom) => Commands.Find(nom);

    public static T Comp<T>(string nom) where T : Component => Commands.Find(nom).GetComponent<T>();

    public static string Texte(string nom) => Comp<UnityEngine.UI.Text>(nom).text;

    public string[] Outbox()
    {
        // ToArray returns a copy, so later changes to the outbox do not change the array a test
        // holds.
        return Store.Outbox.ToArray();
    }

    public void Dispose()
    {
        // Only the engine is cleared. The server keeps running, and statics are reset by the next
        // Banc.
        Engine.Clear();
    }
}
