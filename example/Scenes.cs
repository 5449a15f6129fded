// Scenes 0 and 1 as their scene files would hold them, built from the game's own classes and wired as
// the scenes wire them. Art is a blank placeholder: a named object with a renderer (and a box collider
// where it is solid). The player starts at the origin facing +z; the gate is ahead, the water supply to
// the right, the grain sack to the left, the restricted zones behind.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Maps build index to builder. Engine.Load runs the builder, then wakes the scripts, so both
    /// builders must be registered before the host loads scene 0.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes[0] = BuildMenu;
        Engine.Scenes[1] = BuildMill;
    }

    static void BuildMenu()
    {
        // The Awake and Start of the menu script run only after every field below is set, because
        // Load wakes scripts after the builder returns.
        MainMenu menu = Make("Main menu").AddComponent<MainMenu>();
        Transform ui = menu.transform;
        menu.titleText = Text("Title", ui);
        // The first argument is the object name that the host's "button" command matches. Each
        // click calls the menu method given.
        menu.historicButtonText = Label("Year 1947", ui, menu.StartWithHistoric);
        menu.polyButtonText = Label("Current State", ui, menu.StartWithPoly);
        menu.tourButtonText = Label("Milling Tour", ui, menu.StartTour);
        menu.languageButtonText = Label("Language", ui, menu.ToggleLanguage);
        menu.exitButtonText = Label("Exit", ui, menu.Exit);
    }

    static void BuildMill()
    {
        // The pipeline asset belongs to the project, not the scene, so it outlives scene loads.
        GraphicsSettings.defaultRenderPipeline ??= new UniversalRenderPipelineAsset();
        // Two lights with different shadow modes, which the host reports as "light Sun" and "light
        // Lamp"; the lamp sits 3 units up.
        Light sun = Make("Sun").AddComponent<Light>();
        sun.type = LightType.Directional;
        sun.shadows = LightShadows.Soft;
        Make("Lamp", null, 0f, 3f, 0f).AddComponent<Light>().shadows = LightShadows.Hard;

        GameObject player = Make("Player");
        player.tag = "Player";
        CharacterController controller = player.AddComponent<CharacterController>();
        // Height 1.8 centred at 0.9, so the capsule runs from the player's feet at y = 0 to 1.8.
        controller.height = 1.8f;
        controller.center = new Vector3(0f, 0.9f, 0f);
        FPSController fps = player.AddComponent<FPSController>();
        // The camera hangs under a pivot at eye height 1.6; the host reads the pivot's forward
        // direction as the player's view.
        fps.cameraPivot = Make("Camera pivot", player.transform, 0f, 1.6f, 0f).transform;
        GameObject view = Make("Main camera", fps.cameraPivot);
        view.tag = "MainCamera";
        view.AddComponent<Camera>();
        ObjectInteract interact = view.AddComponent<ObjectInteract>();
        Transform hud = Make("HUD").transform;
        // The prompt and crosshair sit under a HUD root, apart from the pause and tour panels.
        interact.interactPrompt = Text("Interact prompt", hud);
        TextMeshProUGUI crosshair = Text("Crosshair", hud);
        crosshair.text = "+";

        Make("Language manager").AddComponent<LanguageManager>();
        ShadowToggle shadows = Make("Shadow toggle").AddComponent<ShadowToggle>();

        // No size, so the mill model has a renderer but no collider; the historic walls group
        // holds the solid back wall at z = 10.
        GameObject historic = Art("Historic mill", null, 0f, 0f, 0f, null);
        GameObject historicWalls = Make("Historic walls");
        Art("Historic back wall", historicWalls.transform, 0f, 1.5f, 10f, new Vector3(10f, 3f, 0.2f));
        // The gate stands 5 units ahead of the start and is 2 wide, 3 high and 0.2 thick.
        GateDoor gate = Interactable<GateDoor>("Gate", 0f, 1.5f, 5f, new Vector3(2f, 3f, 0.2f));
        Contraption supply = Interactable<Contraption>("Water supply", 3f, 1.6f, 0f, new Vector3(0.5f, 1f, 1f));
        // The drive water and the wheel are parented to the historic mill, so deactivating that
        // object also deactivates them.
        supply.driveWater = Art("Drive water", historic.transform, 5f, 0.5f, 0f, null);
        supply.waterWheel = Art("Water wheel", historic.transform, 6f, 2f, 0f, null).AddComponent<WaterWheel>();
        // A single wheel part, the wheel's own transform, whose rotation the host compares between
        // snapshots.
        supply.waterWheel.parts = new List<WaterWheel.WheelPart> { new WaterWheel.WheelPart { part = supply.waterWheel.transform } };
        supply.driveWaterAudio = Make("Water sound", supply.transform).AddComponent<AudioSource>();
        supply.millstoneAudio = Make("Millstone sound", supply.transform).AddComponent<AudioSource>();
        supply.gearsAudio = Make("Gears sound", supply.transform).AddComponent<AudioSource>();
        // The sack is 3 units to the left and is linked to the same water supply; its grain
        // effects are its children, while the millstone dust sits under the historic mill.
        Sack sack = Interactable<Sack>("Grain sack", -3f, 1.6f, 0f, new Vector3(0.6f, 1f, 0.6f));
        sack.contraption = supply;
        sack.grainParticles = Make("Grain", sack.transform).AddComponent<ParticleSystem>();
        sack.grainAudio = Make("Grain sound", sack.transform).AddComponent<AudioSource>();
        sack.dustParticles = Make("Millstone dust", historic.transform).AddComponent<ParticleSystem>();

        GameObject poly = Art("Current mill", null, 0f, 0f, 0f, null);
        GameObject polyWalls = Make("Current walls");
        // The current mill's back wall stands at z = 9, one unit nearer than the historic one; its
        // gate takes the same spot as the historic gate.
        Art("Current back wall", polyWalls.transform, 0f, 1.5f, 9f, new Vector3(10f, 3f, 0.2f));
        GateDoor polyGate = Interactable<GateDoor>("Gate (current)", 0f, 1.5f, 5f, new Vector3(2f, 3f, 0.2f));

        ModelManager models = Make("Model manager").AddComponent<ModelManager>();
        models.historickyMlyn = historic;
        models.mlynPoly = poly;
        models.historickyColliders = historicWalls;
        models.mlynPolyColliders = polyWalls;
        // Three interactables belong to the historic model and only the gate to the current one.
        models.historickyInteractables = new List<GameObject> { gate.gameObject, supply.gameObject, sack.gameObject };
        models.mlynPolyInteractables = new List<GameObject> { polyGate.gameObject };
        models.playerController = controller;
        models.mlynPolyRadius = 0.3f;
        // Two overlapping zones behind the start: z from -6 to -2 and from -9 to -5.
        Zone("Restricted zone A", -4f);
        // Each zone is a 4 × 4 trigger, so the two overlap from z = -6 to -5.
        Zone("Restricted zone B", -7f);

        PauseMenu pause = Make("Pause menu").AddComponent<PauseMenu>();
        pause.fpsController = fps;
        pause.crosshair = crosshair.gameObject;
        pause.pauseMenuUI = Make("Pause panel", pause.transform);
        Transform panel = pause.pauseMenuUI.transform;
        pause.pauseTitleText = Text("Pause title", panel);
        pause.continueButtonText = Label("Continue", panel, pause.Resume);
        pause.switchModelButtonText = Label("Switch Model", panel, pause.SwitchModel);
        // Label returns the text child, so the button itself is its parent.
        pause.switchModelButton = pause.switchModelButtonText.transform.parent.GetComponent<Button>();
        pause.languageButtonText = Label("Language", panel, pause.ToggleLanguage);
        pause.shadowButtonText = Label("Shadows", panel, shadows.ToggleShadows);
        pause.mainMenuButtonText = Label("Main Menu", panel, pause.GoToMainMenu);
        pause.exitButtonText = Label("Exit", panel, pause.Exit);

        // The on-screen controls are shown on a phone only.
        Transform mobile = Make("Mobile controls").transform;
        // Follows isMobilePlatform, which the program sets from --mobile; while inactive, the
        // joystick and both buttons under it are not found by the host.
        mobile.gameObject.SetActive(Application.isMobilePlatform);
        fps.joystick = Make("Joystick", mobile).AddComponent<FixedJoystick>();
        pause.pauseButtonText = Label("Pause", mobile, pause.Pause);
        // The script keeps the button's object, not its label, so it can show or hide the whole
        // button.
        pause.pauseButton = pause.pauseButtonText.transform.parent.gameObject;
        pause.interactButtonText = Label("Interact", mobile, interact.OnInteractButtonPressed);
        interact.interactButton = pause.interactButtonText.transform.parent.gameObject;

        TourManager tour = Make("Tour manager").AddComponent<TourManager>();
        tour.player = fps;
        tour.contraption = supply;
        tour.steps = new List<TourManager.TourStep>
        {
            Step("Step: entrance", 0f, 0f, TourManager.StepTask.None),
            Step("Step: water supply", 0f, 90f, TourManager.StepTask.OpenContraption),
            Step("Step: grain sack", 0f, -90f, TourManager.StepTask.PourGrain),
            Step("Step: water wheel", 4f, 90f, TourManager.StepTask.None),
        };
        tour.tourUI = Make("Tour panel", tour.transform);
        tour.hintText = Text("Tour hint", tour.tourUI.transform);
        tour.taskText = Text("Tour task", tour.tourUI.transform);
        tour.backButtonText = Label("Back", tour.tourUI.transform, tour.PreviousStep);
        tour.continueButtonText = Label("Continue", tour.tourUI.transform, tour.NextStep);
        tour.endPanel = Make("End panel", tour.transform);
        tour.endTitleText = Text("Tour complete", tour.endPanel.transform);
        // The end panel's Main Menu button reuses the pause menu's handler.
        tour.mainMenuButtonText = Label("Main Menu", tour.endPanel.transform, pause.GoToMainMenu);
        tour.freeRoamButtonText = Label("Free Roam", tour.endPanel.transform, tour.FreeRoam);
    }

    static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject made = new GameObject(name);
        // A null parent leaves the object at the root; the position is local, so it is relative to
        // the parent when one is given.
        made.transform.SetParent(parent);
        made.transform.localPosition = new Vector3(x, y, z);
        return made;
    }

    static GameObject Art(string name, Transform parent, float x, float y, float z, Vector3? solidSize)
    {
        GameObject art = Make(name, parent, x, y, z);
        // The renderer makes the object appear in the host's "shown" line; the collider is added
        // only when a size is given, which makes the object solid.
        art.AddComponent<Renderer>();
        if (solidSize is Vector3 size)
            art.AddComponent<Collider>().size = size;
        return art;
    }

    static T Interactable<T>(string name, float x, float y, float z, Vector3 size) where T : MonoBehaviour, new()
    {
        GameObject art = Art(name, null, x, y, z, size);
        art.AddComponent<Animator>();
        // The outline starts off, so "outlined" appears only once a script turns it on. The script
        // itself is added last, after its Animator and Outline.
        art.AddComponent<Outline>().enabled = false;
        return art.AddComponent<T>();
    }

    static void Zone(string name, float z)
    {
        // Centred 1 unit up with a height of 2, the box spans y = 0 to 2 and is a trigger, not a
        // solid.
        GameObject zone = Make(name, null, 0f, 1f, z);
        Collider box = zone.AddComponent<Collider>();
        box.size = new Vector3(4f, 2f, 4f);
        box.isTrigger = true;
        zone.AddComponent<ModelSwitchZone>();
    }

    static TourManager.TourStep Step(string name, float x, float yaw, TourManager.StepTask task)
    {
        // Each tour point is at (x, 0, 0), turned about the vertical axis by yaw degrees.
        GameObject point = Make(name, null, x);
        point.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
        return new TourManager.TourStep { point = point.transform, task = task };
    }

    static TextMeshProUGUI Text(string name, Transform parent) => Make(name, parent).AddComponent<TextMeshProUGUI>();

    // A button wired to its handler; returns its label, which the scripts fill in.
    static TextMeshProUGUI Label(string name, Transform parent, Action onClick)
    {
        Button button = Make(name, parent).AddComponent<Button>();
        // The text child is named "<name> label"; the host's "button" command matches the button's
        // own name.
        button.onClick.AddListener(onClick);
        return Text(name + " label", button.transform);
    }
}
