// The host: plays Unity's part. It loads SplashScene, runs frames, and turns each typed line into one
// player action (see README). End of input ends the program.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GameSparks.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        // Register comes first so that SplashScene has a builder to load.
        SceneManager.LoadScene("SplashScene");
        Engine.Run(0.1f);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Echoing each input line with "> " ties every printed reply to the action that caused
            // it.
            Console.WriteLine("> " + line);
            try
            {
                // Split with a limit of 3 keeps the remainder whole. For example, "type
                // UsernameInput my name" gives ["type", "UsernameInput", "my name"], so words[2]
                // keeps its spaces.
                Do(line.Trim().Split(' ', 3));
            }
            catch (Exception e)
            {
                // Members called through reflection wrap the game's own exception in an outer one,
                // so the inner exception is printed. Any error is reported, and the loop goes on
                // to the next line.
                Exception cause = e.InnerException ?? e;
                Console.WriteLine(cause.GetType().Name + ": " + cause.Message);
            }
            // Running frames after every line lets answers that were queued for a later frame
            // arrive before the next line is read.
            Engine.Run(0.25f);
        }
    }

    static void Do(string[] words)
    {
        // rest is the third word and everything after it, or empty when the line has fewer than
        // three words.
        string rest = string.Join(" ", words.Skip(2));
        switch (words[0])
        {
            case "wait":
                // The invariant culture means the decimal point is always ".", as in "wait 2.5".
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            case "show":
                // Only root objects start a walk, because Show prints each one's children itself.
                foreach (GameObject root in Engine.All().Where(o => o.transform.parent == null)) Show(root, 0);
                return;
            case "click":
                string label = string.Join(" ", words.Skip(1));
                // A button matches by its own name or by the Text on its first child, which is
                // where AddButton puts the label. Only active buttons count, and the first match
                // in Engine.All order wins. For example, "click Buy diamonds" finds BuyCurrency.
                Button button = Engine.All().Select(o => o.GetComponent<Button>())
                    .FirstOrDefault(b => b != null && b.gameObject.activeInHierarchy && (b.name == label || b.transform.childCount > 0 && b.transform.GetChild(0).GetComponent<Text>()?.text == label));
                if (button == null) Console.WriteLine("No active button " + label);
                else if (!button.interactable) Console.WriteLine(label + " is not interactable");
                else button.onClick.Invoke();
                return;
            case "type":
                GameObject field = Find(words[1]);
                // An InputField is preferred. Otherwise a plain Text is set, such as
                // InputFriendNameField.
                if (field.GetComponent<InputField>() != null) field.GetComponent<InputField>().text = rest;
                else field.GetComponent<Text>().text = rest;
                return;
            case "server":
                // "server WaitForMatch bob QUEUE" calls Backend.WaitForMatch("bob", "QUEUE").
                // Every argument is a string, and the argument count must match the method's.
                string[] arguments = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                typeof(Backend).GetMethod(words[1]).Invoke(null, arguments);
                return;
        }
        // Any other verb is an object name followed by a member name, such as "StartSettings
        // SetActive false". The GameObject is tried first, then each of its components in order.
        GameObject found = Find(words[0]);
        foreach (object component in new object[] { found }.Concat(found.GetComponents<Component>()))
        {
            Type type = component.GetType();
            // Only methods with zero or one parameter match. Among overloads with the same name,
            // the first one returned by GetMethods wins.
            MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == words[1] && m.GetParameters().Length <= 1);
            if (method != null)
            {
                // A parameterless method ignores rest. A one-parameter method gets rest converted
                // by Value.
                method.Invoke(component, method.GetParameters().Select(p => Value(p.ParameterType, rest)).ToArray());
                return;
            }
            PropertyInfo property = type.GetProperty(words[1]);
            FieldInfo memberField = type.GetField(words[1]);
            // On each component, a method is looked for first, then a property, then a field. The
            // search moves to the next component only when none of the three exists.
            if (property != null) { property.SetValue(component, Value(property.PropertyType, rest)); return; }
            if (memberField != null) { memberField.SetValue(component, Value(memberField.FieldType, rest)); return; }
        }
        Console.WriteLine("No " + words[1] + " on " + words[0]);
    }

    static GameObject Find(string name)
    {
        GameObject found = GameObject.Find(name);
        if (found == null) throw new ArgumentException("No active object " + name);
        return found;
    }

    static object Value(Type type, string text)
    {
        // A new empty event lets a line such as "Item OnBeginDrag" drive DragHandler without
        // pointer input.
        if (type == typeof(PointerEventData)) return new PointerEventData();
        // An unknown object name passes null here, instead of throwing the error that Find gives.
        if (type == typeof(GameObject)) return GameObject.Find(text);
        // Other types go through Convert.ChangeType: "true" becomes a bool and "1.2" a float. Text
        // that does not parse throws, and Main reports the error.
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static void Show(GameObject o, int depth)
    {
        // Returning here also hides the whole subtree of an inactive object.
        if (!o.activeSelf) return;
        Text text = o.GetComponent<Text>();
        Button button = o.GetComponent<Button>();
        // Each object takes one line, indented two spaces per level: for example "  PlayButton",
        // then "    PlayButtonLabel \"Play\"".
        Console.WriteLine(new string(' ', depth * 2) + o.name + (text != null && text.text != string.Empty ? " \"" + text.text + "\"" : "") + (button != null && !button.interactable ? " (not interactable)" : ""));
        foreach (Transform child in o.transform) Show(child.gameObject, depth + 1);
    }
}
