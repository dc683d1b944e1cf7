/*
 * Handlers for speeding up game time, closing the loading overlay, and handling an HTTP result
 * that shows an error message or logs the response text.
 */
using UnityEngine;
using LitJson;

public class TestHttp : MonoBehaviour
{
    public void click()
    {
        Time.timeScale += 0.2f;
    }
    public void close()
    {
        AppGlobal.UM.loding.closeLoding();
    }
    private void hu_resultHandler(WWW www, JsonData jd)
    {
        // Closed before any check, so the overlay goes away on every outcome.
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        Debug.Log(www.text);
    }
}
