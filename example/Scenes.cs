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
        Set(canvas.GetComponent<UITitle>(), "_btnStart", start.GetComponent<Button>());
        root.SetActive(true);
    }

    private static void Game()
    {
        var root = Root("SceneGame");
        Make("Main Camera", root, 0f, 0f, typeof(Camera)).transform.localPosition = new Vector3(0f, 10f, 0f);

        var canvas = Make("Canvas", root, 0f, 0f, typeof(Canvas));
        var ui = Make("UIGame", canvas, 0f, 0f, typeof(UIGame), typeof(UICInventory));
        var slots = new List<UICInventoryItem>();
        for (int i = 1; i <= 4; i++)
        {
            var slot = Make("Slot" + i, ui, 760f + i * 80f, 60f, typeof(UICInventoryItem));
            Set(slot.GetComponent<UICInventoryItem>(), "_itemIcon", Make("Icon" + i, slot, 0f, 0f, typeof(Image)).GetComponent<Image>());
            Set(slot.GetComponent<UICInventoryItem>(), "_itemText", Make("Count" + i, slot, 20f, -20f, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            slots.Add(slot.GetComponent<UICInventoryItem>());
        }

        Set(ui.GetComponent<UICInventory>(), "_inventoryItems", slots);
        Set(ui.GetComponent<UIGame>(), "_uiInventory", ui.GetComponent<UICInventory>());
        Set(ui.GetComponent<UIGame>(), "_hpSlider", Make("HP", ui, 160f, 1040f, typeof(Slider)).GetComponent<Slider>());
        Set(ui.GetComponent<UIGame>(), "_imgSpace", Make("Space", ui, 0f, 0f, typeof(Image)).GetComponent<Image>());
        Set(ui.GetComponent<UIGame>(), "_interactHpSlider", Make("InteractHp", ui, 0f, 0f, typeof(Slider)).GetComponent<Slider>());
        var worldUIRoot = Make("WorldUIRoot", canvas, 0f, 0f);

        var player = Make("Player", root, 0f, 0f, typeof(PlayerController), typeof(Collider));
        var sensor = Make("Sensor", player, 0f, 0f, typeof(InteractSensor), typeof(Collider));
        sensor.GetComponent<Collider>().radius = 1.5f;
        Set(player.GetComponent<PlayerController>(), "_sensor", sensor.GetComponent<InteractSensor>());

        var home = Make("Home", root, 0f, 0f);
        var homeEntry = Make("HomeEntry", home, 0f, 0f);
        Make("ToFieldPortal", home, 6f, 0f, typeof(ToFieldPortal), typeof(Collider)).GetComponent<Collider>().radius = 1f;
        var patientSpawnPoint = Make("PatientSpawnPoint", home, -4f, 0f);

        var field = Make("Field", root, 0f, 0f);
        field.SetActive(false);
        var fieldEntry = Make("FieldEntry", field, -6f, 0f);
        Make("ToHomePortal", field, -10f, 0f, typeof(ToHomePortal), typeof(Collider)).GetComponent<Collider>().radius = 1f;
        var spawner = Make("SpawnManager", field, -6f, 4f, typeof(SpawnManager));
        for (int i = 1; i <= 5; i++) Make("SpawnPoint" + i, spawner, i * 3f, 0f);
        var interactable = Make("Interactable", field, 0f, 0f, typeof(InteractableObject), typeof(Collider));
        interactable.SetActive(false);
        Set(interactable.GetComponent<InteractableObject>(), "Pivot", Make("Pivot", interactable, 0f, 1f).transform);
        Set(interactable.GetComponent<InteractableObject>(), "_itemIds", new List<string> { "herb", "mushroom", "berry" });
        Set(interactable.GetComponent<InteractableObject>(), "_hpRange", new RangeInt(2, 4));
        var monster = Make("Monster", field, 0f, 0f, typeof(Collider));
        monster.SetActive(false);
        Set(spawner.GetComponent<SpawnManager>(), "_radius", 0.5f);
        Set(spawner.GetComponent<SpawnManager>(), "_interactableObject", interactable.GetComponent<InteractableObject>());
        Set(spawner.GetComponent<SpawnManager>(), "_monster", monster);

        var prefabs = Make("Prefabs", root, 0f, 0f);
        prefabs.SetActive(false);
        var requiredItemUI = Make("RequiredItemUI", prefabs, 0f, 0f, typeof(Image), typeof(DOTweenAnimation), typeof(DOTweenAnimation), typeof(RequiredItemUI));
        var animations = requiredItemUI.GetComponents<DOTweenAnimation>();
        Set(requiredItemUI.GetComponent<RequiredItemUI>(), "_image", requiredItemUI.GetComponent<Image>());
        Set(requiredItemUI.GetComponent<RequiredItemUI>(), "ShowAnimation", animations[0]);
        Set(requiredItemUI.GetComponent<RequiredItemUI>(), "ShakeAnimation", animations[1]);
        animations[0].duration = animations[1].duration = 0.3f;
        var chatBubbleUI = Make("ChatBubbleUI", prefabs, 0f, 0f, typeof(TextMeshProUGUI), typeof(ChatBubbleUI));
        Set(chatBubbleUI.GetComponent<ChatBubbleUI>(), "_text", chatBubbleUI.GetComponent<TextMeshProUGUI>());
        var patientObject = Make("Patient", prefabs, 0f, 0f, typeof(Npc), typeof(Patient), typeof(Collider), typeof(SpriteRenderer), typeof(DOTweenAnimation));
        var patient = patientObject.GetComponent<Patient>();
        patientObject.GetComponent<DOTweenAnimation>().duration = 0.5f;
        Set(patient, "Npc", patientObject.GetComponent<Npc>());
        Set(patient, "Pivot", Make("Pivot", patientObject, 0f, 1f).transform);
        Set(patient, "RequiredItemUIPivot", Make("RequiredItemUIPivot", patientObject, 0f, 1.5f).transform);
        Set(patient, "ChatBubbleUIPivot", Make("ChatBubbleUIPivot", patientObject, 0f, 2f).transform);
        Set(patient, "_spawnAnimation", patientObject.GetComponent<DOTweenAnimation>());
        Set(patient, "_chatInterval", new RangeFloat { Min = 3f, Max = 5f });
        Set(patient, "_damageInterval", new RangeFloat { Min = 6f, Max = 9f });
        Set(patient, "_requiredItemUIPrefab", requiredItemUI.GetComponent<RequiredItemUI>());
        Set(patient, "_chatBubbleUIPrefab", chatBubbleUI.GetComponent<ChatBubbleUI>());
        Set(patient, "_spriteRenderer", patientObject.GetComponent<SpriteRenderer>());

        var gameManager = Make("GameManager", root, 0f, 0f, typeof(GameManager)).GetComponent<GameManager>();
        Set(gameManager, "UIGame", ui.GetComponent<UIGame>());
        Set(gameManager, "WorldUIRoot", worldUIRoot.transform);
        Set(gameManager, "_player", player.transform);
        Set(gameManager, "_homeMap", home);
        Set(gameManager, "_homeEntryPoint", homeEntry.transform);
        Set(gameManager, "_fieldMap", field);
        Set(gameManager, "_fieldEntryPoint", fieldEntry.transform);
        Set(gameManager, "_patientPrefab", patient);
        Set(gameManager, "_patientSpawnPoint", patientSpawnPoint.transform);
        Set(gameManager, "_patientIds", new List<string> { "grandma", "boy" });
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
        for (var t = parent.transform; t != null; t = t.parent) ui |= t.GetComponent<Canvas>() != null;
        gameObject.transform.localPosition = ui ? new Vector3(x, z) : new Vector3(x, 0f, z);
        foreach (var type in components) gameObject.AddComponent(type);
        return gameObject;
    }

    // Sets a serialized field, or an auto-property's backing field, as a scene file does.
    private static void Set(Object target, string name, object value)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        var field = target.GetType().GetField(name, flags) ?? target.GetType().GetField($"<{name}>k__BackingField", flags);
        field.SetValue(target, value);
    }
}
