/*
 * Init creates an AudioHost object that is kept across scene loads, then completes at once.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class SoundManager
{
    public UniTask Init()
    {
        var host = new GameObject(nameof(AudioHost), typeof(AudioHost));
        Object.DontDestroyOnLoad(host);
        return UniTask.CompletedTask;
    }
}
