using System;
using UnityEngine;

/// <summary>
/// The build facts Cloud Build writes into a resource; absent in local builds.
/// </summary>
[Serializable]
public class CloudBuildManifest
{
    private const string ResourceName = "UnityCloudBuildManifest.json";

    [SerializeField]
    private string cloudBuildTargetName;

    [SerializeField]
    private string buildNumber;

    public string CloudBuildTargetName => cloudBuildTargetName;

    public string BuildNumber => buildNumber;

    /// <summary>
    /// Null when the build has no manifest resource.
    /// </summary>
    public static CloudBuildManifest Load()
    {
        var asset = Resources.Load<TextAsset>(ResourceName);
        return asset == null ? null : JsonUtility.FromJson<CloudBuildManifest>(asset.text);
    }
}
