/*
 * Main menu that shows its title and button labels in Czech or English and launches the game scene
 * in a chosen start mode. It keeps its own language flag, read from and written back to the same
 * "isCzech" PlayerPrefs key LanguageManager uses. Each start button writes "startModel" and
 * "startTour" before loading scene index 1; ModelManager reads "startModel" in its Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class MainMenu : MonoBehaviour
{
    public TextMeshProUGUI languageButtonText;
    public TextMeshProUGUI exitButtonText;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI historicButtonText;
    public TextMeshProUGUI polyButtonText;
    public TextMeshProUGUI tourButtonText;

    private bool _isCzech = true;

    private string TitleStr => _isCzech
        ? "Procházka \nKetkovickým \"Vydrovým\" mlýnem"
        : "A walk around \nKetkovice \"Vydrův\" mill";

    private string ExitStr => _isCzech ? "Vypnout" : "Exit";
    private string LangStr => _isCzech ? "English" : "Čeština";
    private string HistoricStr => _isCzech ? "Rok 1947" : "Year 1947";
    private string PolyStr => _isCzech ? "Aktuální stav" : "Current State";

    private string TourStr => _isCzech ? "Mlecí prohlídka" : "Milling Tour";

    void Start()
    {
        _isCzech = PlayerPrefs.GetInt("isCzech", 1) == 1;
        // Writing the value back ensures the key exists, defaulting to 1 (Czech), even on the very
        // first launch.
        PlayerPrefs.SetInt("isCzech", _isCzech ? 1 : 0);
        PlayerPrefs.Save();
        RefreshTexts();
    }

    void RefreshTexts()
    {
        titleText.text = TitleStr;
        exitButtonText.text = ExitStr;
        languageButtonText.text = LangStr;
        historicButtonText.text = HistoricStr;
        polyButtonText.text = PolyStr;
        // The tour label is optional, but every other text field must be assigned or RefreshTexts
        // throws.
        if (tourButtonText != null)
            tourButtonText.text = TourStr;
    }

    public void ToggleLanguage()
    {
        _isCzech = !_isCzech;
        PlayerPrefs.SetInt("isCzech", _isCzech ? 1 : 0);
        PlayerPrefs.Save();
        // Labels are redrawn immediately, because they are set only on Start and on each toggle.
        RefreshTexts();
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void StartWithHistoric()
    {
        PlayerPrefs.SetInt("startModel", 0);
        PlayerPrefs.SetInt("startTour", 0);
        PlayerPrefs.Save();
        SceneManager.LoadScene(1);
    }

    public void StartWithPoly()
    {
        PlayerPrefs.SetInt("startModel", 1);
        PlayerPrefs.SetInt("startTour", 0);
        PlayerPrefs.Save();
        SceneManager.LoadScene(1);
    }

    public void StartTour()
    {
        // The tour uses the same model value as StartWithHistoric; only the tour flag differs.
        PlayerPrefs.SetInt("startModel", 0);
        PlayerPrefs.SetInt("startTour", 1);
        PlayerPrefs.Save();
        SceneManager.LoadScene(1);
    }
}
