/*
 * Loads the settings asset from Resources, builds the provider its backend names and initializes
 * it. It then loads the item and patient containers and fills their lookup tables. Those tables
 * stay empty, and Get finds nothing, until Init has loaded the containers.
 */
using System;
using Cysharp.Threading.Tasks;
using Data;
using UnityEngine;

public class ResourceManager
{
    private IResourceProvider _provider;

    public async UniTask Init()
    {
        var settings = Resources.Load<ResourceSettings>(nameof(ResourceSettings));
        _provider = settings.backend switch
        {
            ResourceBackend.Resources => new ResourcesProvider(),
            _ => throw new NotSupportedException(settings.backend.ToString())
        };
        await _provider.InitializeAsync();
        await LoadData<ItemDataContainer>(nameof(ItemDataContainer));
        await LoadData<PatientDataContainer>(nameof(PatientDataContainer));
    }

    private async UniTask LoadData<T>(string key) where T : GameDataContainer
    {
        var (container, _) = await _provider.LoadAssetAsync<T>(key);
        container.Initialize();
    }
}
