using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// The engine's state is static, as the engine's is, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, on a first launch: scene 0, typed commands through the host.
public class Game
{
    private readonly Host _host = new Host();

    public Game(bool mobile = false, string prefsFile = null)
    {
        PlayerPrefs.Open(prefsFile);
        Time.timeScale = 1f;
        Application.quitRequested = false;
        Application.isMobilePlatform = mobile;
        _host.Start();
    }

    public void Run(params string[] lines)
    {
        foreach (string line in lines)
            Assert.DoesNotContain("no button", _host.Run(line));
    }

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static string Text(string name) => Find<TextMeshProUGUI>(name).text;
    public static string Label(string button) => Text(button + " label");
    public static Transform Player => GameObject.Find("Player").transform;
}
