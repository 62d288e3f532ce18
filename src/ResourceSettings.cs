/*
 * Creatable settings asset that picks the resource backend and toggles the Resources fallback and
 * reference-counted caching.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ResourceSettings", menuName = "Config/ResourceSettings")]
public class ResourceSettings : ScriptableObject
{
    [Header("백엔드 선택")]
    public ResourceBackend backend;

    [Header("Addressables 실패 시 Resources 폴백 (Hybrid에서도 의미 있음)")]
    public bool fallbackToResources = true;

    [Header("에셋 캐시(참조카운트) 사용")]
    public bool enableCaching = true;
}
