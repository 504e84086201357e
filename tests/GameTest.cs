/*
 * Base class for the game tests. The constructor starts Program on a prefs file with a unique
 * temporary name, and Dispose deletes that file. xUnit makes a new instance for each test, so no
 * test sees another's saved values. The helpers drive Program with text commands, look up live
 * components by object name and compare vectors. Game loads scene 1 and runs enough frames for it
 * to be fully built before a test asserts anything.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example on a fresh prefs file, with the menu scene loading.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");

    protected GameTest()
    {
        Program.Start(prefs);
    }

    public void Dispose()
    {
        File.Delete(prefs);
    }

    /// <summary>
    /// Only the last command's output is returned and the earlier outputs are dropped; with no
    /// commands the result is "".
    /// </summary>
    protected static string Do(params string[] commands)
    {
        string shown = "";
        foreach (string command in commands)
            shown = Program.Execute(command);
        return shown;
    }

    /// <summary>
    /// Returns the first match, or null if there is none; a null name matches any object.
    /// </summary>
    protected static T Find<T>(string name = null) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => name == null || c.gameObject.name == name);
    }

    protected static string Text(string name)
    {
        return Find<Text>(name).text;
    }

    /// <summary>
    /// Passes when the two points are less than 0.05 apart.
    /// </summary>
    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.05f, $"expected {expected}, got {actual}");
    }

    protected static void Menu()
    {
        Do("frames 20");
    }

    /// <summary>
    /// Sixteen frames are enough: the loading test shows the scene is unfinished after 3 frames and
    /// done after 16.
    /// </summary>
    protected static void Game()
    {
        SceneManager.LoadScene(1, LoadSceneMode.Single);
        Do("frames 16");
    }
}
