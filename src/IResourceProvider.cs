/*
 * An asset-loading contract: initialize once, load by key either async or sync, and release with
 * the returned handle.
 */
using Cysharp.Threading.Tasks;

public enum ResourceBackend
{
    Resources
}

public interface IResourceProvider
{
    UniTask InitializeAsync();
    UniTask<(T asset, object loadHandle)> LoadAssetAsync<T>(string key) where T : UnityEngine.Object;
    T LoadAssetSync<T>(string key) where T : UnityEngine.Object;
    void ReleaseAsset(object handle, UnityEngine.Object asset);
}
