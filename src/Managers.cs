/*
 * Persistent singleton that owns the resource and sound managers and exposes them statically.
 * Awake runs the async setup. A second instance destroys itself. The first claims Instance,
 * survives scene loads and forces a 1920-wide letterboxed output. It then initializes sound and
 * resources in sequence. OnDestroy clears Instance only when it is the owner.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class Managers : MonoBehaviour
{
    public static Managers Instance { get; private set; }
    /// <summary>
    /// Reading either property before the first instance's Awake throws, because Instance is still
    /// null.
    /// </summary>
    public static ResourceManager Resource => Instance._resource;
    public static SoundManager Sound => Instance._sound;
    private ResourceManager _resource = new ResourceManager();
    private SoundManager _sound = new SoundManager();
    private async void Awake()
    {
        await Initialize();
    }
    private async UniTask Initialize()
    {
        if(Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        SetResolution(1920, 1080);

        if (Application.isPlaying)
        {
            await Sound.Init();
            await Resource.Init();
        }
    }
    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
    private void SetResolution(int width, int height)
    {
        int deviceWidth = Screen.width;
        int deviceHeight = Screen.height;
        // Keeps the device aspect ratio, so a 2400x1080 screen gets height 1080/2400*1920 = 864.
        Screen.SetResolution(width, (int)(((float)deviceHeight / deviceWidth) * width), true);
        Camera camera = Camera.main;
        if (camera == null) return;

        // A device wider than 16:9 gets side bars: for 2400x1080, 1.78/2.22 gives a viewport width
        // of 0.8 starting at x 0.1. Taller devices get bars at top and bottom instead.
        if ((float)width / height < (float)deviceWidth / deviceHeight)
        {
            float newWidth = ((float)width / height) / ((float)deviceWidth / deviceHeight);
            camera.rect = new Rect((1f - newWidth) / 2f, 0f, newWidth, 1f);
        }
        else
        {
            float newHeight = ((float)deviceWidth / deviceHeight) / ((float)width / height);
            camera.rect = new Rect(0f, (1f - newHeight) / 2f, 1f, newHeight);
        }
    }
}
