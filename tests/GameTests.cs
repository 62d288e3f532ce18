/*
 * Drives the game end to end by loading scenes and feeding text commands such as click, wait, move
 * and press to Program.Execute, then checks the scene objects it finds by type or by name. Each
 * test first calls Boot, which registers the scenes, removes any Managers left over from an
 * earlier test and loads the title scene. StartGame then clicks Start to reach the game scene. The
 * tests share scenes, singletons, screen size and the static data containers, so the assembly
 * attribute turns off parallel test runs.
 */
using System.Linq;
using Data;
using Data.DataScripts;
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game's jobs, played through the example's scenes and commands.
public class GameTests
{
    /// <summary>
    /// Looked up by name on every access, so it always follows the player in the current scene, and
    /// it throws if no "Player" object exists.
    /// </summary>
    private static Transform Player => GameObject.Find("Player").transform;

    /// <summary>
    /// FindObjectsOfType skips inactive objects by default, so every count below covers only active
    /// instances.
    /// </summary>
    private static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    internal static void Play(params string[] commands)
    {
        // Commands run one after another, so a "wait" advances game time before the next command
        // or assertion runs.
        foreach (var command in commands) Program.Execute(command);
    }

    private static void Boot()
    {
        // Registration comes before LoadScene so that "SceneTitle" can be resolved.
        Scenes.Register();
        // Destroying the surviving Managers lets each test start with a fresh singleton.
        if (Managers.Instance) Object.Destroy(Managers.Instance.gameObject);
        SceneManager.LoadScene("SceneTitle");
    }

    private static void StartGame()
    {
        Boot();
        Play("click Start");
    }

    [Fact]
    public void Boot_KeepsOneManagersAndLoadsTheData()
    {
        Boot();
        var managers = Managers.Instance;
        var hosts = All<AudioHost>().Length;
        Play("click Start");
        Assert.Equal("SceneGame", SceneManager.GetActiveScene().name);
        // The same instance before and after the scene switch shows that Managers persists across
        // loads and is not recreated.
        Assert.True(managers && managers == Managers.Instance);
        // An unchanged count shows that entering the game scene adds no second audio host.
        Assert.Equal(hosts, All<AudioHost>().Length);
        Assert.Equal("herb", GameDataContainer<string, ItemData>.Get("herb").Icon.name);
        // An unknown id yields null rather than throwing.
        Assert.Null(GameDataContainer<string, ItemData>.Get("none"));
        Assert.Equal("berry", GameDataContainer<string, PatientData>.Get("boy").Illnesses[0].RequiredItemId);

        // Returning to the title scene must not produce a duplicate, so exactly one Managers
        // remains and it is the original.
        SceneManager.LoadScene("SceneTitle");
        Assert.Single(All<Managers>());
        Assert.True(managers == Managers.Instance);
    }

    [Theory]
    [InlineData(2400, 1080, 0.1f, 0f, 0.8f, 1f)]
    [InlineData(1920, 1440, 0f, 0.125f, 1f, 0.75f)]
    public void Boot_LetterboxesTheCamera(int width, int height, float x, float y, float w, float h)
    {
        // The resolution is set before Boot so the camera setup sees it.
        Screen.SetResolution(width, height, true);
        Boot();
        var rect = Camera.main.rect;
        // The viewport keeps a 16:9 picture. For 2400x1080, 0.8*2400/1080 is 16/9, which leaves
        // 0.1 side bars. For 1920x1440, 1920/(0.75*1440) is 16/9, which leaves 0.125 bars at top
        // and bottom.
        Assert.Equal(new[] { x, y, w, h }, new[] { rect.x, rect.y, rect.width, rect.height }, (a, b) => System.Math.Abs(a - b) < 1e-4f);
        // The width is forced to 1920 and the height uses integer division, so 1920*1080/2400
        // gives 864 and 1920*1440/1920 gives 1440.
        Assert.Equal((1920, 1920 * height / width), (Screen.width, Screen.height));
    }

    [Fact]
    public void PatientVisit_WithoutTheItem_ShakesThenResumesWhenLeft()
    {
        StartGame();
        var patient = All<Patient>().Single();
        var hp = GameObject.Find("HP").GetComponent<Slider>();
        // After 2.5 s the patient has left its spawn point, and its single chat bubble shows one
        // of its Lines.
        Play("wait 2.5");
        Assert.True(patient.transform.position != GameObject.Find("PatientSpawnPoint").transform.position);
        var bubble = All<ChatBubbleUI>().Single();
        Assert.Contains(bubble.GetComponent<TextMeshProUGUI>().text, patient.Lines);
        Play("wait 7");
        // Unity's overloaded == reports a destroyed bubble as null. HP below 10 shows that time
        // spent with the patient has lowered it.
        Assert.True(bubble == null);
        Assert.True(hp.value < 10f);

        // Standing on the patient pauses it, shows a prompt carrying the required item's icon and
        // shows the Space hint.
        Player.position = patient.transform.position;
        Play("wait 0.1");
        var stoppedAt = patient.transform.position;
        var prompt = All<RequiredItemUI>().Single();
        Assert.True(patient.Npc.IsPaused);
        Assert.Same(GameDataContainer<string, ItemData>.Get(patient.CurrentIllness.RequiredItemId).Icon, prompt.GetComponent<Image>().sprite);
        Assert.NotNull(GameObject.Find("Space"));
        // Pressing space without the item only starts the shake tween. The patient and the prompt
        // survive, and the patient stays where it stopped.
        Play("press space", "wait 0.5");
        Assert.NotNull(prompt.ShakeAnimation.tween);
        Assert.True(patient && prompt && patient.transform.position == stoppedAt);

        // Leaving and coming back replaces the prompt: the old one is destroyed and a new one is
        // created.
        Player.position = Vector3.zero;
        Play("wait 0.1");
        Player.position = patient.transform.position;
        Play("wait 0.5");
        var again = All<RequiredItemUI>().Single();
        Assert.True(prompt == null && again);

        // Leaving removes the prompt and the hint and unpauses the patient, but IsMovableAt lies
        // in the future, so the patient waits before it walks again.
        Player.position = Vector3.zero;
        Play("wait 0.5");
        Assert.True(again == null);
        Assert.Null(GameObject.Find("Space"));
        Assert.False(patient.Npc.IsPaused);
        Assert.True(patient.Npc.IsMovableAt > Time.timeAsDouble);
    }

    [Fact]
    public void PatientVisit_WithTheItem_TakesItAndFadesAway()
    {
        StartGame();
        var patient = All<Patient>().Single();
        var item = GameDataContainer<string, ItemData>.Get(patient.CurrentIllness.RequiredItemId);
        GameManager.Instance.AddItem(item);
        GameManager.Instance.AddItem(item);
        Player.position = patient.transform.position;
        // Two copies were added and one remains after the press, wait, press sequence, so the
        // hand-over consumes exactly one item.
        Play("wait 0.1", "press space", "wait 0.5", "press space");
        Assert.True(GameManager.Instance.HasItem(item, out var count) && count == 1);
        Assert.Contains(All<TextMeshProUGUI>(), t => t.text == "고마워!!");
        // The patient still exists 2.5 s after the thanks and is gone one second later.
        Play("wait 2.5");
        Assert.True(patient);
        Play("wait 1");
        Assert.True(patient == null);
        Assert.Empty(All<RequiredItemUI>());
        Assert.Null(GameObject.Find("Space"));
    }

    [Fact]
    public void FieldTrip_GathersAnItemAndComesHomeToANewPatient()
    {
        StartGame();
        // Moving out removes Home and spawns three to six interactables, all at height 1.
        Play("move 1 0 1");
        Assert.Null(GameObject.Find("Home"));
        var objects = All<InteractableObject>();
        Assert.InRange(objects.Length, 3, 6);
        Assert.All(objects, o => Assert.Equal(1f, o.transform.position.y));

        Player.position = objects[0].transform.position;
        // The first press takes one point off the object's InteractHp bar.
        Play("wait 0.1", "press space");
        var bar = All<Slider>().Single(s => s.name.StartsWith("InteractHp"));
        Assert.Equal(bar.maxValue - 1f, bar.value);
        // Two more presses finish the object. It is deactivated rather than destroyed, one item
        // lands in the inventory and the bar is gone.
        Play("press space", "press space");
        Assert.False(objects[0].gameObject.activeSelf);
        Assert.Equal(1, All<UICInventoryItem>().Sum(s => s.ItemCount));
        Assert.DoesNotContain(All<Slider>(), s => s.name.StartsWith("InteractHp"));

        // Touching the portal brings Home back along with a second patient.
        Player.position = GameObject.Find("ToHomePortal").transform.position;
        Play("wait 0.1");
        Assert.NotNull(GameObject.Find("Home"));
        Assert.Equal(2, All<Patient>().Length);
    }

    [Fact]
    public void Spawn_UsesDistinctPointsCappedByThemAndRefillsThePool()
    {
        StartGame();
        Play("move 1 0 1");
        // Asking for 10 monsters gives 6, one per distinct point.
        SpawnManager.Instance.Spawn(10, true);
        var monsters = All<Collider>().Where(c => c.name.StartsWith("Monster")).ToArray();
        Assert.Equal(6, monsters.Length);
        // The check assumes points spaced 4 apart starting at x = -6, so (x+6)/4 maps each
        // position to a point index; x = 2, for example, gives 2.
        Assert.Equal(6, monsters.Select(m => System.Math.Round((m.transform.position.x + 6f) / 4f)).Distinct().Count());
        SpawnManager.Instance.Spawn(10, true);
        // A second request adds 6 more, so the pool refills instead of running out.
        Assert.Equal(12, All<Collider>().Count(c => c.name.StartsWith("Monster")));
        var objects = All<InteractableObject>().Length;
        SpawnManager.Instance.Spawn(6, false);
        SpawnManager.Instance.Spawn(6, false);
        Assert.Equal(objects + 12, All<InteractableObject>().Length);
    }

    [Fact]
    public void Hud_InventoryPromptAndInteractHpPool()
    {
        StartGame();
        var ui = GameManager.Instance.UIGame;
        var items = Enumerable.Range(0, 5).Select(i => LibraryTests.Item("item" + i)).ToArray();
        // The same item stacks in one slot, so two adds give a count of 2. Only four distinct
        // items fit, so the fifth add fails.
        Assert.True(ui.AddItem(items[0]) && ui.AddItem(items[0]));
        Assert.True(ui.HasItem(items[0], out var count));
        Assert.Equal(2, count);
        Assert.All(items.Skip(1).Take(3), i => Assert.True(ui.AddItem(i)));
        Assert.False(ui.AddItem(items[4]));
        Assert.True(ui.RemoveItem(items[1]));
        // Removing an item that is already gone returns false.
        Assert.False(ui.HasItem(items[1], out _) || ui.RemoveItem(items[1]));
        // The slot freed by item1 is the one reused, so item4 fills the second slot.
        Assert.True(ui.AddItem(items[4]));
        Assert.Equal("item4", All<UICInventoryItem>()[1].ItemId);

        GameManager.Instance.Damage(3);
        // The HP slider starts at 10, so 3 damage leaves 7.
        Assert.Equal(7f, GameObject.Find("HP").GetComponent<Slider>().value);

        var patient = All<Patient>().Single();
        EventMessenger<IInteractable>.SendMessage(MsgID.PLAYER_INTERACT, patient);
        // The Space hint sits 50 screen pixels above the target's pivot. A null target hides it.
        Assert.Equal(Camera.main.WorldToScreenPoint(patient.Pivot.position).y + 50f, GameObject.Find("Space").transform.position.y);
        EventMessenger<IInteractable>.SendMessage(MsgID.PLAYER_INTERACT, null);
        Assert.Null(GameObject.Find("Space"));

        // Asking past 20 bars still gives a plainly named "InteractHp", and a 22nd request returns
        // yet another new bar. A returned bar is the next one handed out.
        var bars = Enumerable.Range(0, 21).Select(_ => ui.GetInteractHp()).ToList();
        Assert.Equal("InteractHp", bars[20].name);
        Assert.DoesNotContain(ui.GetInteractHp(), bars);
        ui.ReturnInteractHp(bars[3]);
        Assert.Same(bars[3], ui.GetInteractHp());
    }
}
