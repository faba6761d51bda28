/*
 * Singleton component holding two object references, each tagged with an asset path through
 * AssetAssigner.
 */
using DG.Tweening;
using Mai;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ResourceCenter : MonoSingleton<ResourceCenter>
{
    [AssetAssigner(Path = "Assets/4_Prefabs/Dump.prefab")]
    public Object DumpPrefab;
    [AssetAssigner(Path = "Assets/6_Configs/Editor/ResourceCenterConfig.asset")]
    public Object ResourceCenterConfig;
}
