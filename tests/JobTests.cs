/*
 * Drives the game end to end through Game, which starts scene 0 and feeds typed host commands:
 * buttons, held and pressed keys, mouse moves, clicks, waits, touches and the joystick. Each test
 * then checks the scene, PlayerPrefs, transforms, UI texts and component flags. Each test builds a
 * fresh Game, which reopens the prefs store and resets the time scale, the quit flag and the
 * mobile flag. Tests therefore depend on no other test's state, but they still share the engine's
 * static state and run one at a time. Game.Run fails a test at once if the host answers a line
 * with "no button".
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;
using static Game;

public class JobTests
{
    [Fact]
    public void MainMenuShowsTheSavedLanguageAndQuits()
    {
        // Each run gets a new prefs file, so the first Game sees a first launch and the second
        // Game reads only what the first one saved.
        string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        Game game = new Game(prefsFile: prefs);
        // On a first launch the menu is in Czech.
        Assert.Equal("Procházka \nKetkovickým \"Vydrovým\" mlýnem", Text("Title"));
        Assert.Equal("Mlecí prohlídka", Label("Milling Tour"));
        // Language switches the menu to English at once. Each label then matches its button's
        // name, except Language, which offers Čeština as the way back.
        game.Run("button Language");
        Assert.Equal(new[] { "Year 1947", "Current State", "Milling Tour", "Čeština", "Exit" },
            new[] { Label("Year 1947"), Label("Current State"), Label("Milling Tour"), Label("Language"), Label("Exit") });
        // Leaving the menu with English chosen must store it, because the second Game reads it
        // from the same file.
        game.Run("button Year 1947");
        Assert.False(LanguageManager.Instance.isCzech);

        game = new Game(prefsFile: prefs);
        // The file is deleted only after the second Game has read it.
        File.Delete(prefs);
        Assert.Equal("A walk around \nKetkovice \"Vydrův\" mill", Text("Title"));
        game.Run("button Exit");
        Assert.True(Application.quitRequested);
    }

    [Theory]
    [InlineData("Year 1947", 0, false)]
    [InlineData("Current State", 1, false)]
    [InlineData("Milling Tour", 0, true)]
    public void EachStartButtonOpensTheMill(string button, int model, bool tour)
    {
        // A start button loads scene 1 and stores the model in currentModel: 0 for the 1947 mill
        // and for the tour, 1 for the current state. Only the tour button starts the tour.
        new Game().Run("button " + button);
        Assert.Equal(1, Engine.scene);
        Assert.Equal(model, PlayerPrefs.GetInt("currentModel"));
        Assert.Equal(tour, TourManager.Instance.IsTourActive);
    }

    [Fact]
    public void OnlyTheChosenModelIsShown()
    {
        new Game().Run("button Current State");
        ModelManager models = ModelManager.Instance;
        // With model 1 chosen, the historic mill is hidden by turning its renderers off, while its
        // collider and interactable objects are deactivated. The player's controller takes
        // mlynPoly's radius.
        Assert.All(models.historickyMlyn.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
        Assert.True(models.mlynPoly.activeSelf);
        Assert.False(models.historickyColliders.activeSelf);
        Assert.True(models.mlynPolyColliders.activeSelf);
        Assert.All(models.historickyInteractables, o => Assert.False(o.activeSelf));
        Assert.All(models.mlynPolyInteractables, o => Assert.True(o.activeSelf));
        Assert.Equal(models.mlynPolyRadius, models.playerController.radius);
    }

    [Fact]
    public void WalksWhereItFacesFallsToTheGroundAndClampsTheTilt()
    {
        Game game = new Game();
        // At start the player faces +z, and holding w for 1 s walks 3 units, so the walk speed is
        // 3 units a second.
        game.Run("button Year 1947", "hold w 1");
        Assert.Equal(3f, Player.position.z, 1);
        // 300 mouse units turn the player 90 degrees to face +x. Left of that is +z, so held a
        // walks z from 3 to 6 while x stays 0.
        game.Run("mouse 300 0", "hold a 1");
        Assert.Equal(new[] { 0f, 6f }, new[] { MathF.Round(Player.position.x, 1), MathF.Round(Player.position.z, 1) });

        // Lifted 2 units, the player falls back to height 0 within a second and counts as
        // grounded.
        Player.position = new Vector3(0f, 2f, 0f);
        game.Run("wait 1");
        Assert.Equal(0f, Player.position.y);
        Assert.True(Player.GetComponent<CharacterController>().isGrounded);

        Transform pivot = Find<FPSController>("Player").cameraPivot;
        // 1000 units up would pass the vertical, but the tilt stops at 90 degrees, so the pivot
        // looks straight up. 100 units down then leave 60 degrees, whose forward y is sin 60°, so
        // the tilt rate is 0.3 degrees a unit, as for turning.
        game.Run("mouse 0 1000");
        Assert.Equal(1f, pivot.forward.y, 3);
        game.Run("mouse 0 -100");
        Assert.Equal(MathF.Sin(MathF.PI / 3f), pivot.forward.y, 3);
    }

    [Fact]
    public void TheAimedGateIsOutlinedPromptedAndToggled()
    {
        Game game = new Game();
        game.Run("button Year 1947");
        GateDoor gate = Find<GateDoor>("Gate");
        // At start the player aims at the gate, so it is outlined and the Czech prompt offers to
        // open it. After the click it offers to close it.
        Assert.True(gate.GetComponent<Outline>().enabled);
        Assert.Equal("[LMB] Otevřít", Text("Interact prompt"));
        game.Run("click");
        Assert.True(gate.GetComponent<Animator>().bools["IsOpen"]);
        Assert.Equal("[LMB] Zavřít", Text("Interact prompt"));

        // Backing off half a second takes the gate out of reach: its outline goes off and the
        // prompt can no longer be found.
        game.Run("hold s 0.5");
        Assert.False(gate.GetComponent<Outline>().enabled);
        Assert.Null(GameObject.Find("Interact prompt"));
        // A click out of reach leaves the gate open. After walking back, a 600-unit turn (180
        // degrees) points away from the gate, so it is neither outlined nor prompted.
        game.Run("click", "hold w 0.5", "mouse 600 0");
        Assert.True(gate.IsOpen);
        Assert.False(gate.GetComponent<Outline>().enabled);
        Assert.Null(GameObject.Find("Interact prompt"));
    }

    [Fact]
    public void TheWaterSupplyRampsTheWheelUpAndDown()
    {
        Game game = new Game();
        // The 90-degree turn to +x aims at the water supply, and one click opens it.
        game.Run("button Year 1947", "mouse 300 0", "click");
        Contraption supply = Find<Contraption>("Water supply");
        Assert.True(supply.GetComponent<Animator>().bools["IsOpen"]);
        Assert.True(supply.driveWater.activeSelf);
        Assert.All(new[] { supply.driveWaterAudio, supply.millstoneAudio, supply.gearsAudio }, a => Assert.True(a.isPlaying));
        // 30 degrees a second at full speed, reached in 2 s and lost in 3 s.
        Assert.InRange(Turned(game, "wait 1"), 7.5f, 8.5f);
        // Speed grows by 15 degrees a second each second. The first second averages 7.5 (speed 0
        // to 15), the second 22.5 (15 to 30), and the third runs at the full 30.
        Assert.InRange(Turned(game, "wait 1"), 22.5f, 23.5f);
        Assert.InRange(Turned(game, "wait 1"), 29.5f, 30.5f);

        game.Run("click");
        Assert.False(supply.GetComponent<Animator>().bools["IsOpen"]);
        Assert.False(supply.driveWater.activeSelf);
        Assert.All(new[] { supply.driveWaterAudio, supply.millstoneAudio, supply.gearsAudio }, a => Assert.False(a.isPlaying));
        // Closed, the wheel slows by 10 degrees a second each second. Going from 30 to 20 turns it
        // 25 degrees, and 20 to 0 over two seconds turns it 20; after that it stands still.
        Assert.InRange(Turned(game, "wait 1"), 24f, 26f);
        Assert.InRange(Turned(game, "wait 2"), 18.5f, 20f);
        Assert.Equal(0f, Turned(game, "wait 1"));
    }

    /// <summary>
    /// Returns the wheel's turn during one wait, in degrees. It takes the angle of the relative
    /// quaternion, 2·atan2(|xyz|, |w|); using |w| keeps the result in 0..180 whatever the
    /// quaternion's sign.
    /// </summary>
    private static float Turned(Game game, string wait)
    {
        Transform wheel = GameObject.Find("Water wheel").transform;
        Quaternion before = wheel.localRotation;
        game.Run(wait);
        Quaternion q = Quaternion.Inverse(before) * wheel.localRotation;
        return 2f * MathF.Atan2(MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z), Math.Abs(q.w)) * 180f / MathF.PI;
    }

    [Fact]
    public void TheSackPoursOnceAtATimeAndDustLastsForEveryPour()
    {
        Game game = new Game();
        // Turning 90 degrees the other way from the start aims at the grain sack.
        game.Run("button Year 1947", "mouse -300 0");
        Assert.Equal("[LMB] Sypat obilí", Text("Interact prompt"));
        // A second click while a pour runs adds no trigger, so only one Pour is recorded.
        game.Run("click", "click");
        Sack sack = Find<Sack>("Grain sack");
        Assert.Equal(new[] { "Pour" }, sack.GetComponent<Animator>().triggers);
        Assert.True(sack.grainParticles.isPlaying && sack.grainAudio.isPlaying);
        // A pour's grain and sound stop within 2 s.
        game.Run("wait 2");
        Assert.False(sack.grainParticles.isPlaying || sack.grainAudio.isPlaying);
        // Two pours banked while the supply is closed, then one while it is open: 60 s of dust.
        game.Run("wait 2", "click", "wait 4", "mouse 600 0", "click", "wait 4.9");
        // Dust starts about 5 s after the supply opens, not at the click that opens it.
        Assert.False(sack.dustParticles.isPlaying);
        game.Run("wait 0.2");
        Assert.True(sack.dustParticles.isPlaying);
        // The third pour comes at once, and dust is still on about 59.6 s after it began but off a
        // second later. The banked pours and this one give about 60 s in all.
        game.Run("mouse -600 0", "click", "wait 4", "wait 55.5");
        Assert.True(sack.dustParticles.isPlaying);
        game.Run("wait 1");
        Assert.False(sack.dustParticles.isPlaying);
    }

    [Fact]
    public void EscapePausesAndTheMenuResumesLeavesAndQuits()
    {
        Game game = new Game();
        // Escape pauses: time stops, the cursor is freed, the controller is off and the crosshair
        // hides.
        game.Run("button Year 1947", "press escape");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(PauseMenu.Instance.fpsController.enabled);
        Assert.False(PauseMenu.Instance.crosshair.activeSelf);
        Assert.Equal("Pokračovat", Label("Continue"));
        // Escape again resumes and locks the cursor again.
        game.Run("press escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(PauseMenu.Instance.fpsController.enabled);

        game.Run("press escape", "button Continue");
        Assert.Equal(1f, Time.timeScale);
        // Main Menu returns to scene 0 with time running, so the pause does not carry into the
        // menu.
        game.Run("press escape", "button Main Menu");
        Assert.Equal((0, 1f), (Engine.scene, Time.timeScale));
        game.Run("button Year 1947", "press escape", "button Exit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void SwitchModelIsGreyedUntilThePlayerLeavesEveryZone()
    {
        Game game = new Game();
        // Switch Model from the 1947 mill sets currentModel to 1.
        game.Run("button Year 1947", "press escape", "button Switch Model");
        Assert.Equal(1, PlayerPrefs.GetInt("currentModel"));
        // After switching back, walking backwards for a second enters a zone, and the button stays
        // greyed through two more seconds.
        game.Run("button Switch Model", "press escape", "hold s 1");
        UnityEngine.UI.Button button = PauseMenu.Instance.switchModelButton;
        Assert.False(button.interactable);
        game.Run("hold s 1", "hold s 1");
        Assert.False(button.interactable);
        // Called directly, SwitchModel still switches, so the greying only stops the button.
        PauseMenu.Instance.SwitchModel();
        Assert.Equal(0, PlayerPrefs.GetInt("currentModel"));
        // One more second back leaves the last zone and the button works again.
        game.Run("hold s 1");
        Assert.True(button.interactable);
    }

    [Fact]
    public void TheLanguageButtonTurnsTheMillAndThenTheMenu()
    {
        Game game = new Game();
        // In the tour, Language in the pause menu turns the menu to English at once.
        game.Run("button Milling Tour", "press right", "press escape", "button Language");
        Assert.Equal(new[] { "Pause", "Switch Model", "Exit" }, new[] { Text("Pause title"), Label("Switch Model"), Label("Exit") });
        game.Run("press escape");
        // After resuming, the mill's prompt and the tour task are in English as well, as is the
        // main menu title after leaving.
        Assert.Equal("[LMB] Open", Text("Interact prompt"));
        Assert.Equal("Open the water supply", Text("Tour task"));
        game.Run("press escape", "button Main Menu");
        Assert.Equal("A walk around \nKetkovice \"Vydrův\" mill", Text("Title"));
    }

    [Fact]
    public void TheShadowsButtonTurnsDirectionalShadowsOffAndOn()
    {
        Game game = new Game();
        game.Run("button Year 1947", "press escape", "button Shadows");
        UniversalRenderPipelineAsset pipeline = (UniversalRenderPipelineAsset)GraphicsSettings.defaultRenderPipeline;
        // Shadows off sets the Sun's shadows to none and the pipeline's shadow distance to 0, but
        // leaves the Lamp's hard shadows alone.
        Assert.Equal((LightShadows.None, LightShadows.Hard, 0f), (Find<Light>("Sun").shadows, Find<Light>("Lamp").shadows, pipeline.shadowDistance));
        Assert.Equal("Stíny: Vyp", Label("Shadows"));
        game.Run("button Shadows");
        // Turned back on, the Sun gets soft shadows and the distance returns to 50.
        Assert.Equal((LightShadows.Soft, 50f), (Find<Light>("Sun").shadows, pipeline.shadowDistance));
        Assert.Equal("Stíny: Zap", Label("Shadows"));
    }

    [Fact]
    public void TheTourHoldsEachTaskThenEndsInFreeRoam()
    {
        Game game = new Game();
        // At the tour's first step, held w does not move the player and no interact prompt shows.
        game.Run("button Milling Tour", "hold w 1");
        Assert.Equal(0f, Player.position.z);
        Assert.Null(GameObject.Find("Interact prompt"));
        Assert.Equal("[Levá šipka]   Zpět \n[Pravá šipka]  Pokračovat", Text("Tour hint"));
        // Two steps on, the tour turns the player to +x toward the water supply and shows its
        // task, and the click completes it.
        game.Run("press right", "press right");
        Assert.Equal(1f, Player.forward.x, 3);
        Assert.Equal("Spusťte přívod vody", Text("Tour task"));
        game.Run("click");
        Assert.Equal("Můžete pokračovat", Text("Tour task"));
        // The next step turns the player to -x toward the sack.
        game.Run("button Continue", "press right");
        Assert.Equal(-1f, Player.forward.x, 3);
        Assert.Equal("Nasypte obilí do násypky", Text("Tour task"));
        // Pausing hides the tour panel. Resuming shows it again with the pour task done.
        game.Run("click", "wait 4", "press escape");
        Assert.Null(GameObject.Find("Tour panel"));
        game.Run("press escape", "wait 1");
        Assert.Equal("Můžete pokračovat", Text("Tour task"));

        // Two more steps and escape reach the end panel, which keeps time running but frees the
        // cursor.
        game.Run("press right", "press right", "press escape");
        Assert.True(TourManager.Instance.IsEndPanelActive);
        Assert.Equal((1f, CursorLockMode.None), (Time.timeScale, Cursor.lockState));
        Assert.Equal("Mlýnská prohlídka dokončená", Text("Tour complete"));
        // Free Roam ends the tour: walking works again, Switch Model is enabled and the cursor
        // locks again.
        game.Run("button Free Roam", "hold w 1");
        Assert.Equal(7f, Player.position.x, 1);
        Assert.True(PauseMenu.Instance.switchModelButton.interactable);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void OnAPhoneTheJoystickWalksTheRightHalfLooksAndInteractActs()
    {
        // On a phone there is no keyboard or mouse, so the joystick and touches drive the player.
        Game game = new Game(mobile: true);
        // The stick held fully forward for 1 s walks 3 units, the same speed as the keyboard.
        game.Run("button Current State", "stick 0 1 1");
        Assert.Equal(3f, Player.position.z, 1);
        // A drag on the left half of the screen does not turn the player.
        game.Run("touch 300 500 400 500");
        Assert.Equal(1f, Player.forward.z, 3);
        // A 100-pixel drag on the right half turns the player 30 degrees, so forward x is sin 30°,
        // which is 0.5.
        game.Run("touch 1500 500 1600 500");
        Assert.Equal(0.5f, Player.forward.x, 3);
        // Dragging back faces the gate again, and the on-screen Interact button opens it.
        game.Run("touch 1600 500 1500 500", "button Interact");
        Assert.True(Find<GateDoor>("Gate (current)").IsOpen);
        // A phone has no keyboard: the tour goes on by its on-screen buttons.
        game.Run("button Pause", "button Main Menu", "button Milling Tour", "button Continue");
        Assert.Equal("Spusťte přívod vody", Text("Tour task"));
    }
}
