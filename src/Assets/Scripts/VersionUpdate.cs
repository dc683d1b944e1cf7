/*
 * Decides at startup whether the player may enter the "main" scene: it asks the game server if the
 * installed version is current, then makes the local hot-resource folder match the remote file
 * list. getServers starts getServerIe, and a current version leads to downRes. downRes either
 * unpacks the packaged files from StreamingAssets, which happens once per app version as tracked
 * by the "isJb" preference, or goes straight to CompareVersion. CompareVersion fills loadRs with
 * missing or changed files. After the player confirms through downClick, DownLoadRes and theadDown
 * fetch those files one at a time, and ReplaceLocalRes writes and unpacks each one. When loadRs is
 * empty, loadScene starts the async scene load.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using System.Linq;
using UnityEngine.SceneManagement;

public class VersionUpdate : MonoBehaviour
{
    public const string AssetDirname = "StreamingAssets";
    /// 远端资源列表文件名
    public static string VERSION_FILE = "version.txt";

    public Text msg;
    public GameObject reloadBt;
    public GameObject netErrorDg;
    public Text currentTxt;

    string filesText;
    public Text downloadProDeS;
    public Text loadingDes;
    public Slider sceneSlider;
    /// <summary>
    /// Running total, in MB, of the size column of every file queued in loadRs. It is the slider
    /// maximum during downloading and the total shown in the progress text.
    /// </summary>
    private float needDownLoadResSize = 0;
    public GameObject isOkDownGm;
    public Text upTxt;
    private static string downUrl = "http://downloads.example/resources/tempFile";
    public static string assetbundleName = "tempFile";
    public static string compress_postfix = ".upk";
    public static string record_file = "files.txt";

    AsyncOperation op;

    void Awake()
    {
        Debug.Log("init");
    }
    public void exit()
    {
        Application.Quit();
    }
    /// <summary>
    /// Files still to download, keyed by trimmed relative path, valued by size in MB. Entries are
    /// removed only after a successful download, so a failed file stays queued.
    /// </summary>
    Dictionary<string, float> loadRs = new Dictionary<string, float>();

    void Start()
    {
        if (AppGlobal.ErrorInfo != null)
        {
            msg.text = AppGlobal.ErrorInfo;
        }
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            Debug.logger.logEnabled = false;
        }
        Debug.logger.logEnabled = true;
        currentTxt.text = "當前版本:" + Application.version;
        getServers();
    }

    public void getServers()
    {
        // Both are reset so that a retry starts from zero; CompareVersion uses Dictionary.Add,
        // which would throw on paths left over from an earlier comparison.
        needDownLoadResSize = 0;
        loadRs.Clear();
        loadingDes.text = "正在獲取服務器信息";
        reloadBt.SetActive(false);
        netErrorDg.SetActive(false);
        StartCoroutine(getServerIe());
    }
    IEnumerator getServerIe()
    {
        string channel = "官方版";
        if (JhSDKUtils.channel != null)
        {
            channel = JhSDKUtils.channel;
        }
        Debug.Log(channel);
        // The channel is sent as a query parameter, so it is escaped because it may hold non-ASCII
        // text, as the default value does.
        channel = WWW.EscapeURL(channel);
        string pf = "win";
        if (Application.platform == RuntimePlatform.Android)
        {
            pf = "android";
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            pf = "ios";
        }
        // The version must parse as a single decimal number and is compared numerically. For
        // example, local 1.05 against server 1.1 gives 1.05 < 1.1, so an update is required, while
        // "1.10" and "1.1" count as equal.
        float bendiVer = float.Parse(Application.version, System.Globalization.CultureInfo.InvariantCulture);
        WWW www = new WWW(AppGlobal.MAIN_SERVER_IP + ServerAction.getServers + "?channel=" + channel + "&pf=" + pf + "&version=" + bendiVer.ToString(System.Globalization.CultureInfo.InvariantCulture));
        yield return www;
        if (www.error != null)
        {
            loadingDes.text = "無法訪問網絡！請先網絡授權后，點擊任意位置重試1";//(io错误)
            Debug.LogError(www.error + www.url + www.text);
            reloadBt.SetActive(true);
            netErrorDg.SetActive(true);
            // The coroutine simply ends after the pause; another attempt needs getServers to be
            // called again.
            yield return new WaitForSeconds(2f);

        }
        else
        {
            JsonData jb = JHJsonUtils.getJson(www.text);
            if (jb != null)
            {
                // The server reply must contain "version", plus "url" for the update case or
                // "servers" and "notices" otherwise; showAcCode is read with optionInt before
                // branching.
                float v = float.Parse(jb["version"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                AppGlobal.showAcCode = JHJsonUtils.optionInt(jb, "showAcCode");
                print("version" + v);
                // A newer server version opens the download page and stops here, so no resource
                // check or scene load happens on an outdated client.
                if (bendiVer < v)
                {
                    loadingDes.text = "檢測到最新版本,請更新版本,最新:" + v;
                    Application.OpenURL(jb["url"].ToString());
                    reloadBt.SetActive(true);
                }
                else
                {
                    // Server and notice data are handed to LoginInit before the resource check, so
                    // they are already set by the time the scene loads.
                    LoginInit.serversJd = jb["servers"];
                    LoginInit.notices = jb["notices"];
                    downRes();

                }
            }
            else
            {
                reloadBt.SetActive(true);
                netErrorDg.SetActive(true);
                loadingDes.text = "服務器錯誤！點擊任意位置重試2";
            }
        }
    }


    /// <summary>
    /// Root folder for all hot-update data under persistent storage; both localAsset and budleBytes
    /// live beneath it.
    /// </summary>
    public static string DataPath
    {
        get
        {
            return Application.persistentDataPath + "/HotResource/";
        }
    }

    /** WEB服务器端html路径，只需更改异地址即可 */
    public string PathURL
    {
        // Builds downUrl plus a platform folder and assetbundleName; on Android this is downUrl +
        // "/Android/tempFile/". The layout mirrors AppPfPath inside StreamingAssets.
        get
        {
            string os = "/Win";
            if (Application.platform == RuntimePlatform.Android)
            {
                os = "/Android";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                os = "/Ios";
            }
            return downUrl + os + "/" + assetbundleName + "/";
        }
    }
    void downRes()
    {
        // getZIPUPKBundlePath creates the folder when it is missing, so the decisive check is
        // whether files.txt already sits in it.
        bool ecx = Directory.Exists(getZIPUPKBundlePath()) && File.Exists(getZIPUPKBundlePath() + record_file);
        // "isJb" stores the version whose packaged files were last fully unpacked, and its "0.00"
        // default means never. With isJb 1.05 and app 1.05, unpacking is skipped; after the app
        // moves to 1.1, 1.05 < 1.1 and the files are unpacked again.
        if (ecx &&
            float.Parse(PlayerPrefs.GetString("isJb", "0.00"), System.Globalization.CultureInfo.InvariantCulture) >= float.Parse(Application.version, System.Globalization.CultureInfo.InvariantCulture))
        {
            updateRes();
        }
        else
        {
            StartCoroutine(OnExtractResource());
        }
    }
    void updateRes()
    {
        loadingDes.text = "正在比對資源版本";
        print("PathURL=" + PathURL);
        CompareVersion();
    }

    /// <summary>
    /// Relative path of the packaged resources inside StreamingAssets, chosen by platform with
    /// Windows as the fallback.
    /// </summary>
    public static string AppPfPath()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return "tempFile/Android/tempFile/";

        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return "tempFile/Ios/tempFile/";

        }
        return "tempFile/Win/tempFile/";
    }
    /// <summary>
    /// Destination folder for JhZip.Decompress output; it is created on demand, so callers get an
    /// existing folder back.
    /// </summary>
    public static string getBundleBtyesPath()
    {
        string PathURLL = DataPath + "budleBytes/";
        if (!Directory.Exists(PathURLL))
        {
            Directory.CreateDirectory(PathURLL);
        }
        return PathURLL;
    }

    public static string getZIPUPKBundlePath()
    {
        string PathURLL = DataPath + "localAsset/";
        if (!Directory.Exists(PathURLL))
        {
            Directory.CreateDirectory(PathURLL);//Recursively Create a Directory
        }
        return PathURLL;
    }

    /// <summary>
    /// Copies the packaged files.txt and each file it lists into localAsset, unpacks each copied
    /// file into budleBytes, and advances the slider by one per listed line before handing over to
    /// updateRes.
    /// </summary>
    IEnumerator OnExtractResource()
    {
        string dataPath = getZIPUPKBundlePath();  //数据目录
        string budleBytes = getBundleBtyesPath();
        string resPath = Application.streamingAssetsPath +
            "/" + AppPfPath();


        String infile = resPath + record_file;
        String outfile = dataPath + record_file;
        if (File.Exists(outfile))
        {
            File.Delete(outfile);//删掉老的存储在 “data/data/xxx/files" 目录下的文件列表。
        }
        sceneSlider.value = 0;

        loadingDes.text = "正在解包文件:>files.txt";

        if (Application.platform == RuntimePlatform.Android)
        {  //这里主要是解决android平台读取jar包的文件，只能通过这种方式
            WWW www = new WWW(infile);
            yield return www;
            if (www.isDone)
            {
                File.WriteAllBytes(outfile, www.bytes);
            }
            yield return 0;
        }
        else
        {
            // Outside Android, streamingAssetsPath is an ordinary folder, so a direct File.Copy
            // with overwrite is enough.
            File.Copy(infile, outfile, true);
        }
        yield return new WaitForEndOfFrame();

        string[] files = File.ReadAllLines(outfile);   //读取文件列表
        // The maximum counts every line, blank ones included, so skipped blank lines leave the
        // slider short of full.
        sceneSlider.maxValue = files.Length;
        Debug.LogError("length=" + files.Length);
        loadingDes.text = "正在解包文件....";
        // The marker is cleared before copying starts, so an interrupted unpack fails the check in
        // downRes and is redone on the next launch.
        PlayerPrefs.SetString("isJb", "0.00");
        for (int i = 0; i < files.Length; i++)
        {
            string file = files[i];
            // Only the first '|' column, the relative path, is used here; an empty path, such as a
            // trailing blank line, is skipped.
            string[] fs = file.Split('|');
            infile = resPath + fs[0];
            outfile = dataPath + fs[0];
            if (string.IsNullOrEmpty(fs[0]))
            {
                continue;
            }
            string dir = Path.GetDirectoryName(outfile);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                WWW www = new WWW(infile);
                yield return www;
                if (www.isDone)
                {
                    File.WriteAllBytes(outfile, www.bytes);
                }
                yield return 0;
            }
            else
            {
                if (File.Exists(outfile))
                {
                    File.Delete(outfile);
                }
                File.Copy(infile, outfile, true);
            }

            yield return new WaitForEndOfFrame();
            sceneSlider.value += 1;
            Debug.LogWarning("outfile=" + outfile + "@@budleBytes=" + budleBytes);
            // Each copied file is unpacked immediately after the copy into the shared budleBytes
            // folder.
            JhZip.Decompress(outfile, budleBytes);
        }
        loadingDes.text = "解包完成!!!";
        // Unpacking is marked complete for this app version only after every line has been
        // processed; the local copies are then compared against the remote list.
        PlayerPrefs.SetString("isJb", Application.version);
        yield return new WaitForSeconds(0.1f);
        updateRes();
    }

    /// <summary>
    /// Moves files whose extension matches AssetManager.ExtName, compared case-insensitively, from
    /// the subfolder up into path, replacing same-named files. It then deletes the subfolder and
    /// everything left in it.
    /// </summary>
    void compress_dir(string path, string dirname)
    {
        string dpath = path + dirname;
        if (Directory.Exists(dpath))
        {
            string[] subfiles = Directory.GetFiles(dpath);
            foreach (string subfile in subfiles)
            {
                string ext = Path.GetExtension(subfile);
                string filename = Path.GetFileName(subfile);
                if (ext.Equals(AssetManager.ExtName, StringComparison.OrdinalIgnoreCase))
                {
                    string newPath = path + filename;
                    if (File.Exists(newPath))
                    {
                        File.Delete(newPath);
                    }

                    File.Move(subfile, newPath);
                }
            }
        }
        Directory.Delete(dpath, true);
    }

    public delegate void HandleFinishDownload(WWW w);

    /// <summary>
    /// Calls finishFun only when the request succeeds; on error it shows the retry button and no
    /// callback runs.
    /// </summary>
    IEnumerator DownLoad(string url, HandleFinishDownload finishFun)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            while (!www.isDone)
            {
                yield return new WaitForSeconds(0.5f);
            }
            if (finishFun != null)
            {
                finishFun(www);
            }
        }
        else
        {
            loadingDes.text = "網絡錯誤！點擊任意位置重試1";
            Debug.LogError(www.error + www.url);
            reloadBt.SetActive(true);
        }
    }
    //==========================================


    void CompareVersion()
    {
        sceneSlider.value = 0;
        // Each remote line has the form path|md5|sizeMB. A path is queued with its size when the
        // local copy is missing or its MD5 differs, so a changed 1.25 MB file adds 1.25 to
        // needDownLoadResSize.
        StartCoroutine(DownLoad(PathURL + record_file, delegate (WWW serverversion)
        {
            Debug.Log("有更新111111");
            filesText = serverversion.text;
            string[] files = filesText.Split('\n');
            for (int i = 0; i < files.Length; i++)
            {
                if (string.IsNullOrEmpty(files[i])) continue;
                string[] keyValue = files[i].Split('|');
                string f = keyValue[0];
                float fs = float.Parse(keyValue[2], System.Globalization.CultureInfo.InvariantCulture);
                string localfile = (f.Trim());
                string path = (getZIPUPKBundlePath() + f).Trim();
                string destPath = Path.GetDirectoryName(path);
                if (!Directory.Exists(destPath))
                    Directory.CreateDirectory(destPath);
                bool canUpdate = !File.Exists(path);
                if (!canUpdate)
                {   //文件存在
                    // Splitting only on '\n' leaves a '\r' at the end of CRLF lines, which is why
                    // the MD5 is trimmed; float.Parse already accepts trailing whitespace in the
                    // size.
                    string remoteMd5 = keyValue[1].Trim();
                    // Only the part of the JhZip result before the first '|' is compared with the
                    // remote MD5.
                    string localMd5 = JhZip.getMD5ByHashAlgorithm(path).Split('|')[0];
                    canUpdate = !remoteMd5.Equals(localMd5);
                }
                if (canUpdate)
                {
                    loadRs.Add(localfile, fs);
                    needDownLoadResSize += fs;
                }
            }
            // When updates exist, the process pauses for the player to confirm through downClick;
            // otherwise it goes straight to the scene.
            if (loadRs.Count > 0)
            {
                print("有更新!");
                print("下載的文件個數" + loadRs.Count);
                upTxt.text = "發現" + needDownLoadResSize.ToString("f2") + "MB文件需要更新";
                isOkDownGm.SetActive(true);
            }
            else
            {
                loadScene();
            }
            print(DataPath);
        }));

    }
    public void downClick()
    {
        isOkDownGm.SetActive(false);
        loadingDes.text = "發現更新,更新文件中";
        // The slider is measured in MB here, so theadDown can add downloaded megabytes directly.
        sceneSlider.maxValue = needDownLoadResSize;
        DownLoadRes();
    }
    /// <summary>
    /// Downloads run strictly one at a time: each successful theadDown removes its entry and calls
    /// back here, until the queue is empty and the scene loads.
    /// </summary>
    private void DownLoadRes()
    {
        if (loadRs.Count == 0)
        {
            print("下載完畢!");
            //所有Ok
            loadScene();
            return;
        }

        string fileName = loadRs.First().Key;
        float fileSize = loadRs.First().Value;
        StartCoroutine(theadDown(fileName, fileSize));
    }
    /// <summary>
    /// sumVal holds how much of this file is already counted on the slider, and each tick adds only
    /// the difference. For example, with a 2 MB file at progress 0.25 and then 0.75, the ticks add
    /// 0.5 and 1.0, and completion adds the remaining 0.5.
    /// </summary>
    IEnumerator theadDown(string fileName, float fileSize)
    {
        WWW www = new WWW(PathURL + fileName);
        float sumVal = 0;
        while (!www.isDone)
        {
            if (www.error != null)
            {
                Debug.Log("網絡出現問題");
                sceneSlider.value -= sumVal;
                StopCoroutine("theadDown");
            }
            yield return new WaitForSeconds(0.2f);
            float Val = www.progress * fileSize;
            sceneSlider.value = Val - sumVal + sceneSlider.value;
            sumVal = Val;
            downloadProDeS.text = string.Format("下載進度:{0:F2}M/{1:F2}M", sceneSlider.value, needDownLoadResSize);
        }
        if (www.error == null)
        {
            // Tops the slider up to this file's full size, because the last progress reading can
            // be below 1.
            sceneSlider.value = fileSize - sumVal + sceneSlider.value;
            downloadProDeS.text = string.Format("下載進度:{0:F2}M/{1:F2}M", sceneSlider.value, needDownLoadResSize);
            ReplaceLocalRes(fileName, www.bytes);
            loadRs.Remove(fileName);
            DownLoadRes();
        }
        else
        {
            Debug.Log("錯誤");
            loadingDes.text = "網絡錯誤！點擊任意位置重試4";
            Debug.LogError(www.url + "----" + www.error);
            reloadBt.SetActive(true);
        }
    }
    /// <summary>
    /// The full-path prefix check keeps writes inside localAsset. A name that resolves elsewhere,
    /// such as one starting with "../", is dropped without writing, but the caller still removes it
    /// from the queue.
    /// </summary>
    private void ReplaceLocalRes(string fileName, byte[] data)
    {

        string destFile = getZIPUPKBundlePath() + fileName;
        if (!Path.GetFullPath(destFile).StartsWith(Path.GetFullPath(getZIPUPKBundlePath()), StringComparison.Ordinal))
        {
            return;
        }
        string budleBytes = getBundleBtyesPath();
        File.WriteAllBytes(destFile, data);
        JhZip.Decompress(destFile, budleBytes);
    }

    /// <summary>
    /// Resets the slider to a 0–100 percentage scale before the scene load starts.
    /// </summary>
    public void loadScene()
    {
        sceneSlider.maxValue = 100;
        sceneSlider.value = 0;
        downloadProDeS.text = 0 + "%";
        loadingDes.text = "正在加載場景,請耐心等待!";
        StartCoroutine("goScene");
    }

    /// <summary>
    /// The bar is time-based: it gains 1.5 every 0.1 s, so 20 ticks show 30%, until the load
    /// reports progress above 0.9, when it jumps to 100.
    /// </summary>
    private IEnumerator goScene()
    {
        op = SceneManager.LoadSceneAsync("main");
        while (!op.isDone)
        {
            if (op.progress > 0.9f)
            {
                sceneSlider.value = 100;
            }
            else
            {
                sceneSlider.value += 1.5f;
            }
            downloadProDeS.text = string.Format("{0:F0}", sceneSlider.value) + "%";
            yield return new WaitForSeconds(0.1f);
        }
    }

}
