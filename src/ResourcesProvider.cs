/*
 * Implements the provider interface over Unity's Resources folder API, where keys are
 * Resources-relative paths and no initialization work is needed.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using System;
using UnityObject = UnityEngine.Object;

public sealed class ResourcesProvider : IResourceProvider
{
    public UniTask InitializeAsync() => UniTask.CompletedTask;

    public async UniTask<(T asset, object loadHandle)> LoadAssetAsync<T>(string key) where T : UnityEngine.Object
    {
        var req = Resources.LoadAsync<T>(key);
        await req;
        // Resources loads need no handle, so the handle slot is null. A key with no asset yields a
        // null asset.
        return ((T)req.asset, null);
    }

    public T LoadAssetSync<T>(string key) where T : UnityEngine.Object
    {
        return Resources.Load<T>(key);
    }

    public void ReleaseAsset(object handle, UnityEngine.Object asset)
    {
        // GameObject는 Destroy가 안전. 그 외 리소스는 Unload.
        if (asset == null) return;
        if (asset is GameObject) return; // GO는 SO가 처리
        // The handle argument is ignored here, since only the asset itself can be unloaded.
        Resources.UnloadAsset(asset);
    }
}
