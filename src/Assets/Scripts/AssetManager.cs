/*
 * Loads asset bundles from local files and serves typed assets out of them. Awake publishes the
 * component through the static instance, reads the manifest bundle from the VersionUpdate path,
 * and sets up the cache. The typed loaders lower-case the bundle name and go through
 * LoadAssetBundle. That method reads each bundle file once and caches it by file name. OnDestroy
 * unloads the manifest bundle and every cached bundle together with the assets loaded from them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;
using System.IO;

public class AssetManager : MonoBehaviour
{

    /// <summary>
    /// Suffix for bundle files on disk; LoadAssetBundle appends it to names that lack it, which
    /// makes it part of every cache key.
    /// </summary>
    public static String ExtName = ".bytes";
        
    AssetBundleManifest manifest = null;
    AssetBundle assetbundle;
    /// <summary>
    /// Cache of loaded bundles keyed by lower-case file name including the suffix. It is created in
    /// Initialize, so the loaders require Awake to have run.
    /// </summary>
    Dictionary<string, AssetBundle> bundles = null;
    public static AssetManager instance;
    void Awake()
    {
        instance = this;
        Initialize();
    }
    void Initialize()
    {
        byte[] bytes = null;
        string osPath = string.Empty;
        bundles = new Dictionary<string, AssetBundle>();
        // The manifest bundle lives in the same folder as the others, under
        // VersionUpdate.assetbundleName plus the suffix. A missing file makes ReadAllBytes throw
        // here.
        osPath = VersionUpdate.getBundleBtyesPath() + VersionUpdate.assetbundleName + ExtName;
        bytes = File.ReadAllBytes(osPath);
        assetbundle = AssetBundle.LoadFromMemory(bytes);
        manifest = assetbundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
    }

    public GameObject LoadAsset(string abname, string assetname)
    {
        // Callers may pass any case. For example "UI/Main" becomes "ui/main" and then
        // "ui/main.bytes", so differently cased requests share one cache entry.
        abname = abname.ToLower();
        AssetBundle bundle = LoadAssetBundle(abname);
        if (bundle == null)
        {
            return null;
        }
        GameObject go = bundle.LoadAsset<GameObject>(assetname);
        return go;
    }

    public Sprite LoadAssetImg(string abname, string assetname)
    {
        abname = abname.ToLower();
        AssetBundle bundle = LoadAssetBundle(abname);
        Sprite sp = null;
        if (bundle != null)
        {
            sp = bundle.LoadAsset<Sprite>(assetname);
        }
        return sp;
    }
    public AudioClip LoadAssetAudio(string abname, string assetname)
    {
        abname = abname.ToLower();
        AssetBundle bundle = LoadAssetBundle(abname);
        AudioClip sp = null;
        if (bundle != null)
        {
            sp = bundle.LoadAsset<AudioClip>(assetname);
        }
        return sp;
    }

    AssetBundle LoadAssetBundle(string abname)
    {
        if (!abname.EndsWith(ExtName))
        {
            abname += ExtName;
        }
        AssetBundle bundle = null;
        if (!bundles.ContainsKey(abname))
        {
            byte[] bytes = null;
            string osPath = string.Empty;
            osPath = VersionUpdate.getBundleBtyesPath() + abname;
            // A missing file yields null without caching anything, so a later call checks the disk
            // again.
            if (!File.Exists(osPath))
            {
                return null;
            }
            bytes = File.ReadAllBytes(osPath);
            bundle = AssetBundle.LoadFromMemory(bytes);
            // Only bundles read successfully are cached; a bundle already in the cache is never
            // re-read from disk.
            bundles.Add(abname, bundle);
        }
        else
        {
            bundles.TryGetValue(abname, out bundle);
        }
        return bundle;
    }
    string RemapVariantName(string assetBundleName)
    {
        string[] bundlesWithVariant = manifest.GetAllAssetBundlesWithVariant();
        // Names not listed among the manifest's variant bundles pass through unchanged.
        if (Array.IndexOf(bundlesWithVariant, assetBundleName) < 0)
            return assetBundleName;

        string[] split = assetBundleName.Split('.');

        int bestFit = int.MaxValue;
        int bestFitIndex = -1;
        for( int i = 0; i < bundlesWithVariant.Length; i++ ) {
            string[] curSplit = bundlesWithVariant[i].Split('.');
            // Only entries with the same base name (the text before the first dot) compete. Among
            // them, the one whose variant segment sits earliest in m_Variants wins; if none match,
            // the name is returned as given.
            if( curSplit[0] != split[0] )
                continue;
            int found = Array.IndexOf(m_Variants, curSplit[1]);
            if( found != -1 && found < bestFit ) {
                bestFit = found;
                bestFitIndex = i;
            }
        }
        if( bestFitIndex != -1 )
            return bundlesWithVariant[bestFitIndex];
        else
            return assetBundleName;
    }
    void OnDestroy()
    {
        if (assetbundle != null)
        {
            // Unload(true) also destroys objects already loaded from the bundle, so sprites, clips
            // and prefabs handed out earlier stop working once this component is destroyed.
            assetbundle.Unload(true);
        }
        if (manifest != null)
        {
            manifest = null;
        }
        foreach (AssetBundle a in bundles.Values)
        {
            a.Unload(true);
        }

        Debug.Log("~ResourceManager was destroy!");
    }

    public void showHuoDongPanel()
    {

    }
    string[] m_Variants = new string[] { };
}
