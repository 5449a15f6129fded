/*
 * Holds the game-wide language choice and exposes every in-game label as a property. Each property
 * picks the Czech or English text from isCzech at the moment it is read, so callers refresh their
 * text simply by reading it again. The choice is persisted in PlayerPrefs under "isCzech", the
 * same key the main menu uses.
 */
using UnityEngine;
using TMPro;

public class LanguageManager : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake becomes Instance; later ones still load the preference but
    /// are never registered.
    /// </summary>
    public static LanguageManager Instance;

    public bool isCzech = true;

    // All interact prompts
    public string interactOpen => isCzech ? "Otevřít" : "Open";
    public string interactClose => isCzech ? "Zavřít" : "Close";
    /// <summary>
    /// Identical in both languages.
    /// </summary>
    public string interactHint => "[LMB]";

    // Button labels
    public string continueText => isCzech ? "Pokračovat" : "Continue";
    public string exitText => isCzech ? "Vypnout" : "Exit";
    /// <summary>
    /// Shows the name of the other language, the one the button switches to.
    /// </summary>
    public string languageButton => isCzech ? "English" : "Čeština";
    public string switchModel => isCzech ? "Přepnout model" : "Switch Model";
    public string modelHistoric => isCzech ? "Rok 1947" : "Year 1947";
    public string modelPoly => isCzech ? "Aktuální stav" : "Current State";
    public string pourGrain => isCzech ? "Sypat obilí" : "Pour grain";
    public string pauseTitle => isCzech ? "Pauza" : "Pause";
    public string shadowsOn => isCzech ? "Stíny: Zap" : "Shadows: On";
    public string shadowsOff => isCzech ? "Stíny: Vyp" : "Shadows: Off";
    public string interactButton => isCzech ? "Interagovat" : "Interact";
    public string pauseButton => isCzech ? "Pauza" : "Pause";
    public string mainMenu => isCzech ? "Hlavní menu" : "Main Menu";
    public string freeRoam => isCzech ? "Volný pohyb" : "Free Roam";

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        // A missing key defaults to 1, so a first run starts in Czech; this replaces the field
        // initializer's value.
        isCzech = PlayerPrefs.GetInt("isCzech", 1) == 1;
    }

    public void ToggleLanguage()
    {
        isCzech = !isCzech;
        PlayerPrefs.SetInt("isCzech", isCzech ? 1 : 0);
        // Saved at once so the choice survives quitting and the main menu reads the same value.
        PlayerPrefs.Save();
    }

    // Tour strings
    public string tourComplete => isCzech ? "Mlýnská prohlídka dokončená" : "Milling tour complete";
    public string arrowKeyHint => isCzech ? "[Levá šipka]   Zpět \n[Pravá šipka]  Pokračovat" : "[Left arrow]    Previous \n[Right arrow]  Next";
    public string openContraption => isCzech ? "Spusťte přívod vody" : "Open the water supply";
    public string stepComplete => isCzech ? "Můžete pokračovat" : "You may proceed";
    public string pourGrainPrompt => isCzech ? "Nasypte obilí do násypky" : "Pour grain into the hopper";
    public string backButton => isCzech ? "Zpět" : "Back";
}
