/*
 * Runs the game from a console. Start resets the engine, registers the two scene builders, asks
 * for scene 0 and runs one frame. Main then hands each typed line to Execute, and Execute turns
 * the line into a run of frames, a button press, or a collision or trigger sent straight to the
 * player's car. After a successful command Execute returns Show's listing of the scene. After a
 * bad command it returns a message, and no frame runs.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part. It loads the menu, runs frames and turns typed lines into
/// the player's input, then prints what a player would see.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start("playerprefs.txt");
        Console.WriteLine(Show());
        string line;
        // Stops at end of input or at a line that is "quit" once trimmed. Any other line goes to
        // Execute, and an empty line comes back as an unknown command.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.WriteLine(Execute(line));
    }

    /// <summary>
    /// A fresh world on the given prefs file, with the menu loaded.
    /// </summary>
    public static void Start(string prefsFile)
    {
        PlayerPrefs.path = prefsFile;
        // Destroys every root object and clears pending coroutines and destructions, so each Start
        // begins from an empty world.
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(0, LoadSceneMode.Single);
        // A frame ends by building any pending scene, so this frame is where the menu comes into
        // being.
        Engine.Frame();
    }

    /// <summary>
    /// One command: frames N, click NAME, hit SPEED, crash or fall. Input comes within a frame.
    /// </summary>
    public static string Execute(string line)
    {
        // Splits at the first space only, so a button name may contain spaces. For example, "click
        // UpgradeStat 0" gives the command "click" and the argument "UpgradeStat 0".
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "frames":
                // A count that is not a number returns without running a frame. A negative count
                // runs no frames.
                if (!int.TryParse(argument, out int count))
                    return "frames needs a number";
                for (int i = 0; i < count; i++)
                    Engine.Frame();
                break;
            case "click":
                // Only buttons on active objects are found, and only enabled, interactable ones
                // match. Where names repeat, as GoToMainMenu does on two screens, the first match
                // in scene order wins.
                var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == argument && b.enabled && b.interactable);
                if (button == null)
                    return "no such button to press: " + argument;
                button.onClick.Invoke();
                // The frame after the press lets the Start, Update and coroutine steps that the
                // press set off run.
                Engine.Frame();
                break;
            case "hit":
                if (!float.TryParse(argument, out float speed))
                    return "hit needs a speed";
                // The speed becomes the z part of the collision's relative velocity.
                if (!Collide(c => c.gameObject.name == "Obstacle", speed))
                    return "no car on the road to hit anything";
                break;
            case "crash":
                // The GameOver collider that is not a trigger is the terrain beside the roads, met
                // at zero speed.
                if (!Collide(c => c.CompareTag("GameOver") && !c.isTrigger, 0))
                    return "no car on the road to crash";
                break;
            case "fall":
                var car = PlayerCar();
                var water = UnityEngine.Object.FindObjectsOfType<Collider>().FirstOrDefault(c => c.CompareTag("GameOver") && c.isTrigger);
                if (car == null || water == null)
                    return "no car and water to fall into";
                // The car is moved onto the water before the trigger is sent, so a handler that
                // reads the car's position finds it there.
                car.transform.position = water.transform.position;
                Engine.Send(car, "OnTriggerEnter", water);
                Engine.Frame();
                break;
            default:
                return "unknown command: " + line;
        }
        return Show();
    }

    static GameObject PlayerCar()
    {
        var cars = UnityEngine.Object.FindObjectOfType<CarsManager>();
        // The selection is counted from 1, so selection 1 gives cars[0]. MainManager.Instance is
        // only read once a CarsManager is found.
        var car = cars == null ? null : cars.cars[MainManager.Instance.GetSelectedCar() - 1];
        // A car that is inactive in the hierarchy counts as no car.
        return car != null && car.activeInHierarchy ? car : null;
    }

    static bool Collide(Func<Collider, bool> which, float speed)
    {
        var car = PlayerCar();
        // The first matching collider in scene order is the one used.
        var other = UnityEngine.Object.FindObjectsOfType<Collider>().FirstOrDefault(which);
        if (car == null || other == null)
            return false;
        Engine.Send(car, "OnCollisionEnter", new Collision
        {
            collider = other,
            relativeVelocity = new Vector3(0, 0, speed),
            contacts = new[] { new ContactPoint { point = car.transform.position } },
        });
        Engine.Frame();
        return true;
    }

    /// <summary>
    /// Every active text, button, bar, fade, camera and car, in the scene's order.
    /// </summary>
    public static string Show()
    {
        var lines = new StringBuilder();
        // Components are visited depth first from the roots, so lines come out in hierarchy order.
        // A Text that is disabled, or any component type not listed below, gives no line.
        foreach (var component in UnityEngine.Object.FindObjectsOfType<Component>())
        {
            string name = component.gameObject.name;
            switch (component)
            {
                case Text text when text.enabled:
                    lines.AppendLine(name + ": " + text.text);
                    break;
                case Button button:
                    lines.AppendLine("[" + name + "]" + (button.interactable ? "" : " disabled"));
                    break;
                case WidthBar bar:
                    // A bar whose filled part is inactive reads as width 0, whatever its sizeDelta
                    // holds.
                    lines.AppendLine(name + ": width " + (bar.filled.gameObject.activeSelf ? bar.filled.sizeDelta.x : 0));
                    break;
                // This case has to stay above the plain Image case. Images with an EventBlinker
                // report their alpha as darkness instead of a fill amount.
                case Image image when component.GetComponent<EventBlinker>() != null:
                    lines.AppendLine(name + ": dark " + image.color.a.ToString("F2"));
                    break;
                case Image image:
                    lines.AppendLine(name + ": filled " + image.fillAmount.ToString("F2"));
                    break;
                case Camera camera:
                    lines.AppendLine($"camera {name} at {camera.transform.position}, clip {camera.nearClipPlane:F2}..{camera.farClipPlane:F2}");
                    break;
                case Rigidbody body:
                    lines.AppendLine($"car {name} at {body.transform.position}");
                    break;
            }
        }
        return lines.ToString();
    }
}
