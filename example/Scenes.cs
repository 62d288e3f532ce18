/*
 * Builds the title and game scenes in code and registers each with SceneManager under its name.
 * Each builder creates an inactive root, adds objects with Make and fills private serialized
 * fields with Set. It activates the root last, so no behaviour receives Awake or OnEnable before
 * its references are filled. The field map, the Interactable and Monster objects and everything
 * under Prefabs are kept inactive, so they stay dormant when the root goes live.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Common;
using DG.Tweening;
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The scenes, laid out as their scene files would hold them: each under an inactive root, its serialized fields set
// before the root is activated.
public static class Scenes
{
    public static void Register()
    {
        SceneManager.Register("SceneTitle", Title);
        SceneManager.Register("SceneGame", Game);
    }

    private static void Title()
    {
        var root = Root("SceneTitle");
        Make("Main Camera", root, 0f, 0f, typeof(Camera)).transform.localPosition = new Vector3(0f, 10f, 0f);
        Make("Managers", root, 0f, 0f, typeof(Managers));
        var canvas = Make("Canvas", root, 0f, 0f, typeof(Canvas), typeof(UITitle));
        var start = Make("Start", canvas, 960f, 400f, typeof(Button), typeof(TextMeshProUGUI));
        start.GetComponent<TextMeshProUGUI>().text = "Start";
        Set(canvas.GetComponent<UITitle>(), ("_btnStart", start.GetComponent<Button>()));
        root.SetActive(true);
    }

    private static void Game()
    {
        var root = Root("SceneGame");
        Make("Main Camera", root, 0f, 0f, typeof(Camera)).transform.localPosition = new Vector3(0f, 10f, 0f);

        var canvas = Make("Canvas", root, 0f, 0f, typeof(Canvas));
        // One object carries both UIGame and UICInventory, so UIGame's _uiInventory points at a
        // component on the same object.
        var ui = Make("UIGame", canvas, 0f, 0f, typeof(UIGame), typeof(UICInventory));
        var slots = new List<UICInventoryItem>();
        // Four slots in a row at screen x 840, 920, 1000 and 1080, y 60, each with an icon and a
        // count text offset by (20, -20).
        for (int i = 1; i <= 4; i++)
        {
            var slot = Make("Slot" + i, ui, 760f + i * 80f, 60f, typeof(UICInventoryItem)).GetComponent<UICInventoryItem>();
            Set(slot, ("_itemIcon", Make("Icon" + i, slot.gameObject, 0f, 0f, typeof(Image)).GetComponent<Image>()),
                ("_itemText", Make("Count" + i, slot.gameObject, 20f, -20f, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>()));
            slots.Add(slot);
        }

        Set(ui.GetComponent<UICInventory>(), ("_inventoryItems", slots));
        Set(ui.GetComponent<UIGame>(), ("_uiInventory", ui.GetComponent<UICInventory>()),
            ("_hpSlider", Make("HP", ui, 160f, 1040f, typeof(Slider)).GetComponent<Slider>()),
            ("_imgSpace", Make("Space", ui, 0f, 0f, typeof(Image)).GetComponent<Image>()),
            ("_interactHpSlider", Make("InteractHp", ui, 0f, 0f, typeof(Slider)).GetComponent<Slider>()));

        // The player and its sensor each carry a Collider; the sensor's radius of 1.5 sets how
        // near an interactable must come for InteractSensor to pick it up.
        var player = Make("Player", root, 0f, 0f, typeof(PlayerController), typeof(Collider));
        var sensor = Make("Sensor", player, 0f, 0f, typeof(InteractSensor), typeof(Collider));
        sensor.GetComponent<Collider>().radius = 1.5f;
        Set(player.GetComponent<PlayerController>(), ("_sensor", sensor.GetComponent<InteractSensor>()));

        var home = Make("Home", root, 0f, 0f);
        Make("ToFieldPortal", home, 6f, 0f, typeof(ToFieldPortal), typeof(Collider)).GetComponent<Collider>().radius = 1f;

        var field = Make("Field", root, 0f, 0f);
        // The field starts inactive; GameManager switches between it and the home map.
        field.SetActive(false);
        Make("ToHomePortal", field, -10f, 0f, typeof(ToHomePortal), typeof(Collider)).GetComponent<Collider>().radius = 1f;
        var spawner = Make("SpawnManager", field, -6f, 4f, typeof(SpawnManager));
        // The spawn points sit at local x 4 to 20 under the spawner at (-6, 4), so their world x
        // values are -2, 2, 6, 10 and 14, all at z 4.
        for (int i = 1; i <= 5; i++) Make("SpawnPoint" + i, spawner, i * 4f, 0f);
        var interactable = Make("Interactable", field, 0f, 0f, typeof(InteractableObject), typeof(Collider));
        // Interactable and Monster are inactive here and are handed to SpawnManager as
        // _interactableObject and _monster.
        interactable.SetActive(false);
        Set(interactable.GetComponent<InteractableObject>(), ("Pivot", Make("Pivot", interactable, 0f, 1f).transform),
            ("_itemIds", new List<string> { "herb", "mushroom", "berry" }), ("_hpRange", new RangeInt(2, 4)));
        var monster = Make("Monster", field, 0f, 0f, typeof(Collider));
        monster.SetActive(false);
        Set(spawner.GetComponent<SpawnManager>(), ("_radius", 0.5f), ("_interactableObject", interactable.GetComponent<InteractableObject>()),
            ("_monster", monster));

        var prefabs = Make("Prefabs", root, 0f, 0f);
        // Each template object is itself active, so a copy placed under an active parent wakes
        // even though Prefabs stays inactive.
        prefabs.SetActive(false);
        // GetComponents returns the two DOTweenAnimation components in the order they were added,
        // so the first becomes ShowAnimation and the second ShakeAnimation, both 0.3 seconds.
        var requiredItemUI = Make("RequiredItemUI", prefabs, 0f, 0f, typeof(Image), typeof(DOTweenAnimation), typeof(DOTweenAnimation), typeof(RequiredItemUI));
        var animations = requiredItemUI.GetComponents<DOTweenAnimation>();
        animations[0].duration = animations[1].duration = 0.3f;
        Set(requiredItemUI.GetComponent<RequiredItemUI>(), ("_image", requiredItemUI.GetComponent<Image>()),
            ("ShowAnimation", animations[0]), ("ShakeAnimation", animations[1]));
        var chatBubbleUI = Make("ChatBubbleUI", prefabs, 0f, 0f, typeof(TextMeshProUGUI), typeof(ChatBubbleUI));
        Set(chatBubbleUI.GetComponent<ChatBubbleUI>(), ("_text", chatBubbleUI.GetComponent<TextMeshProUGUI>()));
        var patient = Make("Patient", prefabs, 0f, 0f, typeof(Npc), typeof(Patient), typeof(Collider), typeof(SpriteRenderer), typeof(DOTweenAnimation));
        patient.GetComponent<DOTweenAnimation>().duration = 0.5f;
        Set(patient.GetComponent<Patient>(), ("Npc", patient.GetComponent<Npc>()), ("Pivot", Make("Pivot", patient, 0f, 1f).transform),
            ("RequiredItemUIPivot", Make("RequiredItemUIPivot", patient, 0f, 1.5f).transform),
            ("ChatBubbleUIPivot", Make("ChatBubbleUIPivot", patient, 0f, 2f).transform),
            ("_spawnAnimation", patient.GetComponent<DOTweenAnimation>()), ("_chatInterval", new RangeFloat { Min = 3f, Max = 5f }),
            ("_damageInterval", new RangeFloat { Min = 6f, Max = 9f }), ("_requiredItemUIPrefab", requiredItemUI.GetComponent<RequiredItemUI>()),
            ("_chatBubbleUIPrefab", chatBubbleUI.GetComponent<ChatBubbleUI>()), ("_spriteRenderer", patient.GetComponent<SpriteRenderer>()));

        // The entry points lie away from the portals that lead back: the home entry at x 0 is 6
        // units from the field portal, and the field entry at x -6 is 4 units from the home portal
        // at -10.
        Set(Make("GameManager", root, 0f, 0f, typeof(GameManager)).GetComponent<GameManager>(), ("UIGame", ui.GetComponent<UIGame>()),
            ("WorldUIRoot", Make("WorldUIRoot", canvas, 0f, 0f).transform), ("_player", player.transform), ("_homeMap", home),
            ("_homeEntryPoint", Make("HomeEntry", home, 0f, 0f).transform), ("_fieldMap", field),
            ("_fieldEntryPoint", Make("FieldEntry", field, -6f, 0f).transform), ("_patientPrefab", patient.GetComponent<Patient>()),
            ("_patientSpawnPoint", Make("PatientSpawnPoint", home, -4f, 0f).transform), ("_patientIds", new List<string> { "grandma", "boy" }));
        root.SetActive(true);
    }

    private static GameObject Root(string name)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        return root;
    }

    // x and z on the ground for objects in the world; x and y on the screen for UI.
    private static GameObject Make(string name, GameObject parent, float x, float z, params Type[] components)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent.transform, false);
        bool ui = false;
        // An object counts as UI when any ancestor has a Canvas, so descendants of Canvas take
        // screen coordinates, while Canvas itself, sitting under the root, does not.
        for (var t = parent.transform; t != null; t = t.parent) ui |= t.GetComponent<Canvas>() != null;
        // Make("Slot1", ui, 840, 60) gives local (840, 60, 0); Make("ToFieldPortal", home, 6, 0)
        // gives (6, 0, 0).
        gameObject.transform.localPosition = ui ? new Vector3(x, z) : new Vector3(x, 0f, z);
        // Components go on after the object is parented, so under an inactive root AddComponent
        // wakes none of them.
        foreach (var type in components) gameObject.AddComponent(type);
        return gameObject;
    }

    // Sets serialized fields, or auto-properties' backing fields, as a scene file does.
    public static void Set(Object target, params (string name, object value)[] fields)
    {
        // GetField does not reach private fields declared on base classes. A name found in neither
        // form leaves the lookup null, so SetValue throws NullReferenceException; a value of the
        // wrong type throws ArgumentException.
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (var (name, value) in fields)
            (target.GetType().GetField(name, flags) ?? target.GetType().GetField($"<{name}>k__BackingField", flags)).SetValue(target, value);
    }
}
