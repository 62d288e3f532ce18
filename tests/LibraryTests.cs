/*
 * Checks the helper library one part at a time: formatting and random helpers, JWT expiry, colors
 * and UI positions, collection extensions, a largest-first PriorityQueue, component helpers,
 * DOTween awaiters, the Resources-backed provider, the AudioHost token, EventMessenger and the
 * dropdown sample. The expected number strings depend on culture, so the constructor pins the
 * invariant culture. Timed checks reuse GameTests.Play's wait command, so they advance the same
 * game clock the game tests use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;
using Common;
using Cysharp.Threading.Tasks;
using Data;
using Data.DataScripts;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The helper library's rules, grouped by part.
public class LibraryTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the invariant culture is in place before every
    /// test, giving comma grouping and dot decimals such as "1,234.50".
    /// </summary>
    public LibraryTests() => CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

    /// <summary>
    /// Builds an ItemData that carries only an id, set through reflection on the base
    /// GameData&lt;string&gt; Id property. GameTests uses it to fill the inventory.
    /// </summary>
    internal static ItemData Item(string id)
    {
        var item = new ItemData();
        typeof(GameData<string>).GetProperty("Id").SetValue(item, id);
        return item;
    }

    /// <summary>
    /// Builds a three-part token with a dummy header and signature. The payload is
    /// base64url-encoded: padding is trimmed, '+' becomes '-' and '/' becomes '_'.
    /// </summary>
    private static string Jwt(string payload) =>
        "h." + Convert.ToBase64String(Encoding.UTF8.GetBytes(payload)).TrimEnd('=').Replace('+', '-').Replace('/', '_') + ".s";

    [Fact]
    public void Utils_FormatsNumbersTimesAndMoney()
    {
        Assert.Equal(("1,234", "1,234,567", "1,234.50"), (1234.ToCommaString(), 1234567L.ToCommaString(), 1234.5f.ToCommaString()));
        // A percent string is the value divided by ten, so 125 gives "12.5". Milliseconds become
        // seconds with three decimals unless the value is zero: 1500 gives "1.500" and 0 gives
        // "0".
        Assert.Equal(("12.5", "0", "1.500"), (125.ToPercentString(), 0.ToMsToSecString(), 1500.ToMsToSecString()));
        // Short strings keep one decimal and drop a trailing ".0", so 2,000,000 gives "2M". Values
        // under 1000 and negative values come back unchanged.
        Assert.Equal(new[] { "999", "1.5K", "2M", "1.2B", "-5000" },
            new[] { 999.ToShortString(), 1500.ToShortString(), 2_000_000.ToShortString(), 1_200_000_000.ToShortString(), (-5000).ToShortString() });
        Assert.Equal(new[] { "1.5K", "3B" }, new[] { 1500L.ToShortString(), 3_000_000_000L.ToShortString() });
        // Remaining time shows the two largest units, or seconds alone when it is under a minute.
        Assert.Equal(new[] { "1일 5시간", "2시간 3분", "4분 5초", "9초" }, new[] { new TimeSpan(1, 5, 30, 0).FormatRemainTime(),
            new TimeSpan(2, 3, 0).FormatRemainTime(), new TimeSpan(0, 4, 5).FormatRemainTime(), TimeSpan.FromSeconds(9).FormatRemainTime() });
        Assert.Equal(("1,234,567", "1,234,567"), (Utils.GetMoneyString(1234567), Utils.GetMoneyString(1234567L)));
    }

    [Fact]
    public void Utils_RandomsStayInTheirBounds()
    {
        // Repeating 200 rounds makes a bound violation likely to surface. RandomNext and GetRandom
        // both exclude their upper bound.
        for (int i = 0; i < 200; i++)
        {
            Assert.True(Utils.Random(1000) && !Utils.Random(0));
            Assert.InRange(Utils.RandomNext(3, 5), 3, 4);
            Assert.InRange(new RangeInt(1, 3).GetRandom(), 1, 2);
        }

        // IsInRange, by contrast, includes the upper bound.
        Assert.True(new RangeInt(1, 3).IsInRange(3) && !new RangeInt(1, 3).IsInRange(0));
    }

    [Fact]
    public void Utils_ReadsJwtExpiry()
    {
        // Spaces inside the JSON payload are accepted.
        Assert.Equal(new DateTime(2100, 1, 1, 0, 0, 0, DateTimeKind.Utc), Utils.GetExpireTimeUtc(Jwt("{\"exp\": 4102444800}")));
        Assert.False(Utils.IsExpiredJwt(Jwt("{\"exp\":4102444800}")));
        Assert.True(Utils.IsExpiredJwt(Jwt("{\"exp\":1}")));
        var soon = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 10;
        // A 30-second margin makes a token that expires in 10 s count as expired, while the
        // default margin does not.
        Assert.True(Utils.IsExpiredJwt(Jwt($"{{\"exp\":{soon}}}"), 30) && !Utils.IsExpiredJwt(Jwt($"{{\"exp\":{soon}}}")));
        // A token without three parts throws ArgumentException.
        Assert.Throws<ArgumentException>(() => Utils.GetExpireTimeUtc("a.b"));
    }

    [Fact]
    public void Utils_ConvertsColorsAndPositions()
    {
        var red = Utils.HexToColor("#F00");
        Assert.Equal((1f, 0f, 0f, 1f), (red.r, red.g, red.b, red.a));
        // An unparsable string yields the default Color rather than throwing. The short "#F00"
        // form expands to full red.
        Assert.Equal(default, Utils.HexToColor("red?"));
        Assert.Equal((1f, 0.5f), (red.SetAlpha(0.5f).r, red.SetAlpha(0.5f).a));
        // Bold tags wrap the color tag, and the color is written as uppercase six-digit hex.
        Assert.Equal("<b><color=#FF0000>hi</color></b>", "hi".WrapColor(red, true));

        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        canvas.transform.position = new Vector3(100f, 50f);
        var camera = new GameObject("Camera", typeof(Camera)).GetComponent<Camera>();
        var screen = camera.WorldToScreenPoint(new Vector3(1f, 0f, 2f));
        // With a camera, the result is the screen point minus the canvas position: the x value is
        // screen.x - 100.
        Assert.Equal(screen.x - 100f, Utils.WorldToUIPosition(new Vector3(1f, 0f, 2f), canvas.GetComponent<Canvas>(), camera).x);
        // Without a camera, the overload subtracts the canvas position directly and drops z: (10 -
        // 100, 5 - 50) gives (-90, -45).
        Assert.Equal(new Vector3(-90f, -45f), Utils.WorldToUIPosition(canvas.transform, new Vector3(10f, 5f, 7f)));
    }

    [Fact]
    public void Collections_PickShuffleAndGetOrAdd()
    {
        // A null list gives null and an empty list gives default, here 0.
        Assert.Null(((List<string>)null).PickRandom());
        Assert.Equal(0, new List<int>().PickRandom());
        Assert.Contains(new List<int> { 4, 5 }.PickRandom(new System.Random(1)), new[] { 4, 5 });
        var list = new List<int> { 1, 2, 3, 4, 5 };
        // Shuffling only reorders the elements, so sorting restores the original list. A null list
        // throws.
        list.Shuffle(new System.Random(2));
        list.Sort();
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, list);
        Assert.Throws<NullReferenceException>(() => ((List<int>)null).Shuffle());
        var lists = new Dictionary<string, List<int>>();
        // The first call creates and stores the list, so the second call returns the same list
        // holding 1.
        lists.GetOrAddValue("a").Add(1);
        Assert.Single(lists.GetOrAddValue("a"));
    }

    [Fact]
    public void PriorityQueue_PopsLargestFirst()
    {
        var queue = new PriorityQueue<int>();
        // Peek on an empty queue returns default, while Pop on an empty queue throws
        // ArgumentOutOfRangeException.
        Assert.Equal(0, queue.Peek());
        foreach (var n in new[] { 3, 1, 4, 1, 5 }) queue.Push(n);
        var visited = 0;
        // ForEach visits all five entries, the duplicate 1 included.
        queue.ForEach(_ => visited++);
        Assert.Equal((5, 5), (visited, queue.Peek()));
        Assert.Equal(new[] { 5, 4, 3, 1, 1 }, new[] { queue.Pop(), queue.Pop(), queue.Pop(), queue.Pop(), queue.Pop() });
        Assert.Throws<ArgumentOutOfRangeException>(() => queue.Pop());
    }

    [Fact]
    public void Components_TransformsAndLinks()
    {
        var parent = new GameObject("Parent");
        Assert.False(parent.HasComponent<Collider>());
        // A second lookup, even one made through the Transform, returns the existing component
        // instead of adding another.
        var collider = parent.GetOrAddComponent<Collider>();
        Assert.Same(collider, parent.transform.GetOrAddComponent<Collider>());
        Assert.True(collider.HasComponent<Collider>());

        parent.transform.localPosition = Vector3.one;
        parent.transform.localScale = Vector3.zero;
        parent.transform.ResetLocal();
        Assert.True(parent.transform.localPosition == Vector3.zero && parent.transform.localScale == Vector3.one);
        var children = new[] { new GameObject("A"), new GameObject("B"), new GameObject("C") };
        foreach (var child in children) child.transform.SetParent(parent.transform);
        // The argument keeps that many leading children, so only "A" survives.
        parent.transform.DestroyAllChildren(1);
        Assert.True(parent.transform.childCount == 1 && children[0] && !children[1] && !children[2]);

        // No name or an empty name falls back to the field name.
        Assert.True(new LinkAttribute().UseFieldNameAsObjectName && new LinkAttribute("").UseFieldNameAsObjectName);
        Assert.False(new LinkAttribute("Button").UseFieldNameAsObjectName);
    }

    [Fact]
    public void DOTweenExtensions_ResolveWhenTheirTweensEnd()
    {
        // Both components start with the default 1 s duration, and the second is then set to 2 s.
        var animations = new GameObject("Animations", typeof(DOTweenAnimation), typeof(DOTweenAnimation)).GetComponents<DOTweenAnimation>();
        animations[1].duration = 2f;
        AssertTakes(1f, animations[0].PlayAsync());
        AssertTakes(1f, animations[0].PlayBackwardsAsync());
        // Passing true returns a task that has already completed.
        Assert.True(animations[0].PlayAsync(true).GetAwaiter().IsCompleted);
        Assert.True(animations[0].PlayBackwardsAsync(true).GetAwaiter().IsCompleted);
        // The All variants finish with the longest tween on the object, 2 s here.
        AssertTakes(2f, animations[0].PlayAllAsync());
        AssertTakes(2f, animations[0].PlayBackwardsAll());

        var fresh = new GameObject("Fresh", typeof(DOTweenAnimation)).GetComponent<DOTweenAnimation>();
        // A freshly added animation played backwards still takes its full second.
        AssertTakes(1f, fresh.PlayBackwardsAsync());
    }

    private static void AssertTakes(float seconds, UniTask task)
    {
        // With seconds = 1 the task must still be pending at 0.9 s and finished at 1.05 s.
        // Invariant formatting keeps the dot in "0.9".
        GameTests.Play(FormattableString.Invariant($"wait {seconds - 0.1f}"));
        Assert.False(task.GetAwaiter().IsCompleted);
        GameTests.Play("wait 0.15");
        Assert.True(task.GetAwaiter().IsCompleted);
    }

    [Fact]
    public async Task ResourcesProvider_LoadsAndReleases()
    {
        var provider = new ResourcesProvider();
        // Initialization completes synchronously. Resources loads return no handle, and a missing
        // asset yields null.
        Assert.True(provider.InitializeAsync().GetAwaiter().IsCompleted);
        Assert.Equal(ResourceBackend.Resources, provider.LoadAssetSync<ResourceSettings>("ResourceSettings").backend);
        var (icon, handle) = await provider.LoadAssetAsync<Sprite>("Icons/herb");
        Assert.True(icon && handle == null);
        Assert.Null(provider.LoadAssetSync<Sprite>("Icons/none"));
        Assert.Null((await provider.LoadAssetAsync<ItemDataContainer>("None")).asset);

        // Releasing with a null handle unloads the sprite but leaves a GameObject alive, and a
        // null asset is tolerated.
        provider.ReleaseAsset(null, icon);
        var gameObject = new GameObject("Kept");
        provider.ReleaseAsset(null, gameObject);
        provider.ReleaseAsset(null, null);
        Assert.True(icon == null && gameObject);
    }

    [Fact]
    public void AudioHostToken_IsCancelledOnDestroy()
    {
        var host = new GameObject("Host", typeof(AudioHost)).GetComponent<AudioHost>();
        var token = host.Token;
        Assert.False(token.IsCancellationRequested);
        // The token is checked right after Destroy, so cancellation must already be visible by
        // then.
        Object.Destroy(host.gameObject);
        Assert.True(token.IsCancellationRequested);
    }

    [Fact]
    public void EventMessenger_CallsOnlyRegisteredListeners()
    {
        var calls = new List<string>();
        // The delegate is kept in a variable so that the REMOVE call unregisters this same
        // instance, which leaves only "a" recorded.
        Action<string> listener = calls.Add;
        EventMessenger<string>.RegisterListener(MsgAction.ADD, MsgID.PLAYER_INTERACT, listener);
        EventMessenger<string>.SendMessage(MsgID.PLAYER_INTERACT, "a");
        EventMessenger<string>.RegisterListener(MsgAction.REMOVE, MsgID.PLAYER_INTERACT, listener);
        EventMessenger<string>.SendMessage(MsgID.PLAYER_INTERACT, "b");
        Assert.Equal(new[] { "a" }, calls);
    }

    [Theory]
    [InlineData(1, "Selected values:\n2 - 1")]
    [InlineData(-1, "Error: Please make a selection")]
    public void DropdownSample_ShowsTheSelection(int placeholderValue, string expected)
    {
        var sample = new GameObject("Sample", typeof(DropdownSample), typeof(TextMeshProUGUI), typeof(TMP_Dropdown), typeof(TMP_Dropdown));
        var dropdowns = sample.GetComponents<TMP_Dropdown>();
        dropdowns[0].value = 2;
        dropdowns[1].value = placeholderValue;
        // Scenes.Set fills the sample's fields by name. The plain dropdown reads 2 and the
        // placeholder dropdown reads 1, while -1 produces the error text.
        Scenes.Set(sample.GetComponent<DropdownSample>(), ("text", sample.GetComponent<TextMeshProUGUI>()),
            ("dropdownWithoutPlaceholder", dropdowns[0]), ("dropdownWithPlaceholder", dropdowns[1]));
        sample.GetComponent<DropdownSample>().OnButtonClick();
        Assert.Equal(expected, sample.GetComponent<TextMeshProUGUI>().text);
    }
}
