// Stands in for the Unity player's input: runs one UI event line (mouse, keyboard, dialogs) per call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns one text line into an action on the scene. The first word picks the action, later words
/// name objects by slash path or give values, and any exception raised while handling the line is
/// written to the output as an error line rather than thrown.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Invariant culture for all number parsing and printing, so a decimal point is read and
    /// written the same way whatever the machine's locale is.
    /// </summary>
    static readonly CultureInfo inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// Assembly that holds Global. Show lists public simple fields only for components whose type
    /// comes from this same assembly.
    /// </summary>
    static readonly Assembly projet = typeof(Global).Assembly;

    /// <summary>
    /// Null, blank and '#'-prefixed lines return at once and run no frame. Any other line is
    /// dispatched, then followed by exactly one Engine.Step, even when the line itself failed.
    /// </summary>
    public static void Execute(string line, TextWriter output)
    {
        if (line == null) return;
        // A null separator array splits on any whitespace, and RemoveEmptyEntries collapses runs
        // of it, so "click   A" gives the two words "click" and "A".
        string[] mots = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (mots.Length == 0 || mots[0].StartsWith("#")) return;
        try
        {
            // The raw line goes along with the words because some verbs take the rest of the line
            // with its inner spaces kept, through Reste.
            Run(mots, line, output);
        }
        catch (Exception e)
        {
            // Errors print as "error: <trimmed line>: <exception type>: <message>", with the first
            // stack line in parentheses when there is one.
            output.WriteLine("error: " + line.Trim() + ": " + Message(e));
        }
        try
        {
            // The step sits in its own try, so a failing frame is reported as "error: frame:" and
            // does not hide the line's own error printed above it.
            Engine.Step();
        }
        catch (Exception e)
        {
            output.WriteLine("error: frame: " + Message(e));
        }
    }

    /// <summary>
    /// Object arguments are resolved by path with Objet. The user-style verbs also pass through
    /// Atteignable, which refuses inactive or non-interactable targets. call and show skip that
    /// check, so they can reach hidden objects.
    /// </summary>
    static void Run(string[] mots, string line, TextWriter output)
    {
        switch (mots[0])
        {
            case "call":
                // Word 2 is the method name. Everything after the third word, inner spaces
                // included, is the argument text that Call splits and converts.
                Call(Objet(mots, 1), Mot(mots, 2), Reste(line, 3), output);
                break;
            case "type":
                // The text is everything after the object path, spaces kept: "type InputNom Jean
                // Dupont" types "Jean Dupont".
                Taper(Atteignable(Objet(mots, 1)), Reste(line, 2));
                break;
            case "toggle":
                // Accepts true/false, on/off or 1/0 in any case. isOn is assigned directly,
                // without the group rule that click applies to toggles.
                Composant<Toggle>(Atteignable(Objet(mots, 1))).isOn = Bool(Mot(mots, 2));
                break;
            case "choose":
                // The index is parsed with the invariant culture. A non-number throws
                // FormatException, which Execute reports.
                Composant<Dropdown>(Atteignable(Objet(mots, 1))).value = int.Parse(Mot(mots, 2), inv);
                break;
            case "click":
                // The optional position needs both words 2 and 3. With only one coordinate given,
                // the position falls back to (0, 0).
                Click(Atteignable(Objet(mots, 1)), mots.Length > 3 ? new Vector2(Float(mots[2]), Float(mots[3])) : Vector2.zero);
                break;
            case "mouse":
                // Clicks at a screen point without naming any object, with z set to 0.
                Input.Click(new Vector3(Float(Mot(mots, 1)), Float(Mot(mots, 2)), 0));
                break;
            case "axis":
                Input.SetAxis(Mot(mots, 1), Float(Mot(mots, 2)));
                break;
            case "drag":
                // A "-" in place of the target drags with no drop object, so only the icon's own
                // drag handlers run.
                Drag(Atteignable(Objet(mots, 1)), Mot(mots, 2) == "-" ? null : Atteignable(Objet(mots, 2)));
                break;
            case "file":
                // With no argument the dialog is cancelled. Otherwise the rest of the line, spaces
                // kept, is submitted, and a false return is printed as an error line instead of
                // being thrown, so it carries no stack location.
                if (mots.Length < 2) FileBrowser.Cancel();
                else if (!FileBrowser.Submit(Reste(line, 1))) output.WriteLine("error: file refused: " + Reste(line, 1));
                break;
            case "wait":
                Engine.Wait(Float(Mot(mots, 1)));
                break;
            case "show":
                // Prints the object and its whole subtree from depth 0. There is no reachability
                // check, so inactive parts can be inspected.
                Show(Objet(mots, 1), 0, output);
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                // An unknown verb becomes an error line through Execute, and the frame still runs
                // afterwards.
                throw new ArgumentException("unknown event " + mots[0]);
        }
    }

    /// <summary>
    /// The first path part is searched depth-first through every scene root, in root order, taking
    /// the first object with that exact name at any depth. Each later part must be a direct child,
    /// matched by name or by index. Example: "PanelE11/3" is the fourth child of the first PanelE11
    /// found. A failed step returns null.
    /// </summary>
    public static GameObject Find(string spec)
    {
        string[] parts = spec.Split('/');
        GameObject go = null;
        foreach (GameObject root in Engine.SceneRoots())
        {
            // Chercher tests an object's own name before its children, so a parent wins over a
            // same-named descendant.
            go = Chercher(root.transform, parts[0]);
            if (go != null) break;
        }
        for (int i = 1; i < parts.Length && go != null; i++)
        {
            Transform t = go.transform;
            // Cleared before each step, so a step that matches nothing ends the loop with null.
            go = null;
            // A part that parses as an integer is always taken as an index, so a child whose name
            // is all digits cannot be reached by name. Negative or too-large indexes give null.
            if (int.TryParse(parts[i], out int n))
            {
                if (n >= 0 && n < t.childCount) go = t.GetChild(n).gameObject;
            }
            else
            {
                foreach (Transform enfant in t)
                {
                    // Among siblings with the same name, the first one in child order wins.
                    if (enfant.name == parts[i]) { go = enfant.gameObject; break; }
                }
            }
        }
        return go;
    }

    static GameObject Chercher(Transform t, string nom)
    {
        if (t.name == nom) return t.gameObject;
        foreach (Transform enfant in t)
        {
            GameObject go = Chercher(enfant, nom);
            if (go != null) return go;
        }
        return null;
    }

    /// <summary>
    /// A missing word and an unknown path both throw ArgumentException; the second names the path
    /// that failed.
    /// </summary>
    static GameObject Objet(string[] mots, int i)
    {
        string spec = Mot(mots, i);
        GameObject go = Find(spec);
        if (go == null) throw new ArgumentException("no object " + spec);
        return go;
    }

    // A user reaches only what is shown and, for a control, interactable.
    static GameObject Atteignable(GameObject go)
    {
        // activeInHierarchy is false when the object or any of its ancestors is inactive.
        if (!go.activeInHierarchy) throw new ArgumentException(go.name + " is not active");
        Selectable s = go.GetComponent<Selectable>();
        // Objects with no Selectable pass this check. One that has a Selectable must have it both
        // enabled and reporting IsInteractable.
        if (s != null && !(s.enabled && s.IsInteractable())) throw new ArgumentException(go.name + " is not interactable");
        return go;
    }

    static string Mot(string[] mots, int i)
    {
        if (i >= mots.Length) throw new ArgumentException("missing argument");
        return mots[i];
    }

    /// <summary>
    /// Returns the line after its first n words. Each pass skips whitespace and then one word,
    /// exactly one separator character is dropped, and only trailing CR/LF is trimmed. Example:
    /// Reste("type A  hi ", 2) stops after "A" at index 6, skips to 7, and returns " hi ". n = 0
    /// returns the whole line.
    /// </summary>
    static string Reste(string line, int n)
    {
        int i = 0;
        for (int k = 0; k < n; k++)
        {
            while (i < line.Length && char.IsWhiteSpace(line[i])) i++;
            while (i < line.Length && !char.IsWhiteSpace(line[i])) i++;
        }
        // Only one separator is consumed, so extra leading spaces belong to the returned text. If
        // the line ends right after the n-th word, the result is "".
        if (n > 0 && i < line.Length) i++;
        return i < line.Length ? line.Substring(i).TrimEnd('\r', '\n') : "";
    }

    static T Composant<T>(GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        if (c == null) throw new ArgumentException(go.name + " has no " + typeof(T).Name);
        return c;
    }

    /// <summary>
    /// Collects public instance methods with this exact name, inherited ones included, from the
    /// GameObject and then from each of its components in order. Candidates are tried until one
    /// accepts the arguments, and only that one is invoked.
    /// </summary>
    static void Call(GameObject go, string nom, string texteArgs, TextWriter output)
    {
        // The words are used for typed parameters. The unsplit text is kept for a trailing string
        // parameter, which takes all remaining words.
        string[] args = texteArgs.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        var cibles = new List<object> { go };
        cibles.AddRange(go.GetComponents<Component>());
        var candidats = new List<(object cible, MethodInfo m)>();
        foreach (object cible in cibles)
        {
            foreach (MethodInfo m in cible.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (m.Name == nom) candidats.Add((cible, m));
            }
        }
        if (candidats.Count == 0) throw new ArgumentException(go.name + " has no public method " + nom);
        // OrderBy is stable. Overloads whose parameter count equals the word count come first, and
        // each group keeps the search order. Example: with argument "3", F(int) is tried before
        // F().
        foreach (var (cible, m) in candidats.OrderBy(c => c.m.GetParameters().Length == args.Length ? 0 : 1))
        {
            object[] valeurs = Convertir(m.GetParameters(), args, texteArgs);
            // null means these words do not fit this overload, so the next candidate is tried.
            if (valeurs == null) continue;
            object resultat;
            try
            {
                resultat = m.Invoke(cible, valeurs);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                // Rethrows the called method's own exception with its original stack, so Message
                // points inside that method. The bare throw after it is never reached.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            // An IEnumerator result is started as a coroutine on the component that returned it. A
            // result from the GameObject itself or from a non-MonoBehaviour is dropped without
            // being started.
            if (resultat is IEnumerator routine && cible is MonoBehaviour mb) mb.StartCoroutine(routine);
            return;
        }
        // Reached when every candidate rejected the words.
        throw new ArgumentException("cannot call " + nom + " with (" + texteArgs + ")");
    }

    /// <summary>
    /// Maps words to parameters, or returns null when they do not fit. Missing optional parameters
    /// take their defaults. Example: for (int n, string s) with text "2 a b", n = 2 and s = "a b"
    /// through Reste.
    /// </summary>
    static object[] Convertir(ParameterInfo[] ps, string[] args, string texteArgs)
    {
        // A trailing string parameter absorbs the extra words, which is why the word count may
        // exceed the parameter count.
        bool resteTexte = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(string);
        if (args.Length > ps.Length && !resteTexte) return null;
        int obligatoires = ps.Count(p => !p.IsOptional);
        // A trailing string may also be left out entirely. For (int, string) with the text "5",
        // one word is one short, yet it is accepted and the string becomes its default or "".
        if (args.Length < obligatoires && !(resteTexte && args.Length == ps.Length - 1)) return null;
        object[] valeurs = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            if (resteTexte && i == ps.Length - 1)
            {
                // When words remain, the string is the argument text after the first i words.
                // Otherwise it is the optional default, or "" for a required string.
                valeurs[i] = i < args.Length ? Reste(texteArgs, i) : ps[i].IsOptional ? ps[i].DefaultValue : "";
                continue;
            }
            if (i >= args.Length)
            {
                valeurs[i] = ps[i].DefaultValue;
                continue;
            }
            try
            {
                // A conversion failure rejects this overload instead of failing the whole call, so
                // the next candidate still gets a try.
                valeurs[i] = Valeur(args[i], ps[i].ParameterType);
            }
            catch (Exception)
            {
                return null;
            }
            if (valeurs[i] == null && ps[i].ParameterType.IsValueType) return null;
        }
        return valeurs;
    }

    /// <summary>
    /// Supported parameter types are bool, int, float, double, string, enums, GameObject and
    /// components. Objects and components are looked up by path with Find. Any other type throws,
    /// which makes Convertir reject the overload.
    /// </summary>
    static object Valeur(string s, System.Type t)
    {
        if (t == typeof(bool)) return Bool(s);
        if (t == typeof(int)) return int.Parse(s, inv);
        if (t == typeof(float)) return Float(s);
        // A double is parsed as a float first, so it carries float precision.
        if (t == typeof(double)) return (double)Float(s);
        if (t == typeof(string)) return s;
        // Enum names match case-insensitively.
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (t == typeof(GameObject)) return Find(s) ?? throw new ArgumentException("no object " + s);
        // A missing object and a missing component give the same message.
        if (typeof(Component).IsAssignableFrom(t)) return Find(s)?.GetComponent(t) ?? throw new ArgumentException("no " + t.Name + " on " + s);
        throw new ArgumentException("unsupported parameter " + t.Name);
    }

    /// <summary>
    /// Case-insensitive through ToLowerInvariant. Any word outside the six accepted ones throws
    /// FormatException.
    /// </summary>
    static bool Bool(string s)
    {
        switch (s.ToLowerInvariant())
        {
            case "true": case "on": case "1": return true;
            case "false": case "off": case "0": return false;
        }
        throw new FormatException("not a bool: " + s);
    }

    /// <summary>
    /// Commas become points before parsing, so "1,5" reads as 1.5, and "1,000" reads as 1 rather
    /// than one thousand.
    /// </summary>
    static float Float(string s)
    {
        return float.Parse(s.Replace(',', '.'), NumberStyles.Float, inv);
    }

    /// <summary>
    /// For an InputField, the text is set and then onEndEdit is fired with it, as when a user
    /// finishes typing; the handlers wired to onEndEdit run at that point. Without an InputField
    /// the text goes straight into a Text component, or the call throws when there is none.
    /// </summary>
    static void Taper(GameObject go, string texte)
    {
        InputField champ = go.GetComponent<InputField>();
        if (champ != null)
        {
            champ.text = texte;
            champ.onEndEdit.Invoke(texte);
            return;
        }
        Composant<Text>(go).text = texte;
    }

    /// <summary>
    /// Delivers, in order, an OnClick message to any script, OnPointerClick to each
    /// IPointerClickHandler component, the Button's onClick, and a Toggle flip.
    /// </summary>
    static void Click(GameObject go, Vector2 position)
    {
        EventSystem es = EventSystem.current;
        bool avant = es != null && es.pointerOverUI;
        // pointerOverUI is true during the click only when the object sits under a Canvas. The
        // previous value is restored in finally, even if a handler throws.
        if (es != null) es.pointerOverUI = go.GetComponentInParent<Canvas>() != null;
        try
        {
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            var ped = new PointerEventData(es) { position = position, pressPosition = position };
            foreach (IPointerClickHandler h in go.GetComponents<Component>().OfType<IPointerClickHandler>()) h.OnPointerClick(ped);
            Button bouton = go.GetComponent<Button>();
            if (bouton != null) bouton.onClick.Invoke();
            Toggle t = go.GetComponent<Toggle>();
            // A toggle that is on in a group with allowSwitchOff false stays on, as a radio button
            // does. Any other toggle flips.
            if (t != null && !(t.isOn && t.group != null && !t.group.allowSwitchOff)) t.isOn = !t.isOn;
        }
        finally
        {
            if (es != null) es.pointerOverUI = avant;
        }
    }

    /// <summary>
    /// Replays a drag without moving the pointer. The begin and drag handlers run on the icon, then
    /// the target gets OnDragOver, then the end handlers run, then the target gets OnDragOut. Both
    /// messages carry the icon as their argument.
    /// </summary>
    static void Drag(GameObject icone, GameObject cible)
    {
        var ped = new PointerEventData(EventSystem.current) { pointerDrag = icone };
        Component[] composants = icone.GetComponents<Component>();
        foreach (IBeginDragHandler h in composants.OfType<IBeginDragHandler>()) h.OnBeginDrag(ped);
        foreach (IDragHandler h in composants.OfType<IDragHandler>()) h.OnDrag(ped);
        // OnDragOver reaches the target before OnEndDrag runs, so end handlers see the target
        // already notified.
        if (cible != null) cible.SendMessage("OnDragOver", icone, SendMessageOptions.DontRequireReceiver);
        foreach (IEndDragHandler h in composants.OfType<IEndDragHandler>()) h.OnEndDrag(ped);
        if (cible != null) cible.SendMessage("OnDragOut", icone, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Writes one line per object, indented two spaces per depth, then recurses into every child,
    /// inactive ones included.
    /// </summary>
    static void Show(GameObject go, int profondeur, TextWriter output)
    {
        var sb = new StringBuilder();
        // activeSelf is printed, not activeInHierarchy, so a child of an inactive parent can still
        // read "active".
        sb.Append(' ', profondeur * 2).Append(go.name).Append(go.activeSelf ? " active" : " inactive");
        Vector3 p = go.transform.localPosition;
        sb.Append(" pos=(").Append(Nombre(p.x)).Append(", ").Append(Nombre(p.y)).Append(", ").Append(Nombre(p.z)).Append(')');
        Vector3 r = go.transform.localEulerAngles;
        // Rotation appears only when it is non-zero. Position always appears, with up to three
        // decimals.
        if (r != Vector3.zero) sb.Append(" rot=(").Append(Nombre(r.x)).Append(", ").Append(Nombre(r.y)).Append(", ").Append(Nombre(r.z)).Append(')');
        foreach (Component c in go.GetComponents<Component>())
        {
            // Only the first matching case applies to each component. A Toggle prints isOn rather
            // than the generic Selectable line, and a disabled Text or Toggle never reaches the
            // "=false" case, while a disabled Camera shows "camera=false".
            switch (c)
            {
                case Text t: sb.Append(" text=\"").Append(t.text).Append('"'); break;
                case InputField f: sb.Append(" input=\"").Append(f.text).Append("\" interactable=").Append(Bool(f.interactable)); break;
                case Toggle t: sb.Append(" isOn=").Append(Bool(t.isOn)).Append(" interactable=").Append(Bool(t.interactable)); break;
                case Dropdown d:
                    sb.Append(" value=").Append(d.value).Append(" options=[").Append(string.Join("|", d.options.Select(o => o.text))).Append(']');
                    break;
                case CanvasGroup cg:
                    sb.Append(" alpha=").Append(Nombre(cg.alpha)).Append(" groupInteractable=").Append(Bool(cg.interactable))
                        .Append(" blocksRaycasts=").Append(Bool(cg.blocksRaycasts));
                    break;
                case Selectable s: sb.Append(" interactable=").Append(Bool(s.interactable)); break;
                case Camera cam:
                    sb.Append(" camera=").Append(Bool(cam.enabled)).Append(" cullingMask=").Append(cam.cullingMask).Append(" fov=").Append(Nombre(cam.fieldOfView));
                    break;
                case Collider col: sb.Append(" collider=").Append(Bool(col.enabled)); break;
                case Renderer rd when rd.sharedMaterial != null: sb.Append(" material=").Append(rd.sharedMaterial.name); break;
                // Behaviours not matched above are mentioned only when disabled, as their type
                // name followed by "=false".
                case Behaviour b when !b.enabled: sb.Append(' ').Append(b.GetType().Name).Append("=false"); break;
            }
            // The sprite and colour checks sit outside the switch, so they add to whatever case
            // matched. Colour is printed only when it differs from white.
            if (c is Image img && img.overrideSprite != null) sb.Append(" sprite=").Append(img.overrideSprite.name);
            if (c is Graphic gr && gr.color != Color.white)
                sb.Append(" color=(").Append(string.Join(", ", new[] { gr.color.r, gr.color.g, gr.color.b, gr.color.a }.Select(Nombre))).Append(')');
            // Components from the project's own assembly also get their public simple fields
            // listed after everything else.
            if (c != null && c.GetType().Assembly == projet) sb.Append(' ').Append(Champs(c));
        }
        output.WriteLine(sb.ToString());
        foreach (Transform enfant in go.transform) Show(enfant.gameObject, profondeur + 1, output);
    }

    /// <summary>
    /// Lists public instance fields of primitive, enum or string type; references and structs such
    /// as Vector3 are skipped. Output looks like Type{a=1, b=true, s="x"}.
    /// </summary>
    static string Champs(Component c)
    {
        var champs = new List<string>();
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            System.Type t = f.FieldType;
            if (!(t.IsPrimitive || t.IsEnum || t == typeof(string))) continue;
            object v = f.GetValue(c);
            // A null string field does not match the string pattern and falls to Convert.ToString,
            // which gives an empty value, so it prints as "s=".
            string texte = v is bool b ? Bool(b) : v is float x ? Nombre(x) : v is string s ? "\"" + s + "\"" : Convert.ToString(v, inv);
            champs.Add(f.Name + "=" + texte);
        }
        return c.GetType().Name + "{" + string.Join(", ", champs) + "}";
    }

    /// <summary>
    /// Lower-case words, unlike bool.ToString, so the output matches what Bool(string) accepts.
    /// </summary>
    static string Bool(bool b) => b ? "true" : "false";

    /// <summary>
    /// At most three decimals and no trailing zeros: 2f gives "2", 1.5f gives "1.5", 0.1234f gives
    /// "0.123".
    /// </summary>
    static string Nombre(float x) => x.ToString("0.###", inv);

    /// <summary>
    /// Unwraps one TargetInvocationException level, as thrown by listeners invoked through
    /// MethodInfo.Invoke, so the real exception type and message are shown.
    /// </summary>
    static string Message(Exception e)
    {
        if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
        // Keeps the first non-empty stack line only, trimmed; an exception with no stack gets no
        // location.
        string lieu = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? "";
        return e.GetType().Name + ": " + e.Message + (lieu.Length > 0 ? " (" + lieu + ")" : "");
    }
}
