/*
 * Captures the scene into a PNG and either saves it to disk or uploads it. TakeHiResShot renders
 * this object's camera at twice the screen size. SaveProjectScreenShot swaps to cameraScreenshot
 * and renders at half size for a project thumbnail. Both wait for the end of the frame, read the
 * render texture into bytes and, except for admin users on the regular shot, show a waiting
 * overlay while uploadFichier posts the file. Afterwards cameras and overlay are restored and
 * scriptScreenshot.screen is told how the upload ended.
 */
using System;
using System.Collections;            
using System.IO;                     
using UnityEngine;
using UnityEngine.Networking;

public class takeScreenshot : MonoBehaviour
{
    // Image Settings
    public int resWidth = 1920;
    public int resHeight = 1200;
    /// <summary>
    /// Set by both entry points and cleared after a save or upload; each coroutine captures only if
    /// it is still true after the frame wait.
    /// </summary>
    private bool takeHiResShot = false;
    public string screenShotURL = "https://tms.vendor.example/api/upload";
    public string projectScreenShotURL = "https://tms.vendor.example/api/upload/project";
    public screenshot scriptScreenshot;
    public CanvasGroup conteneurAlerte;
    public GameObject panneauWait;
    public Camera cameraScreenshot;
    public Camera cameraMain;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Builds the name from accueil.CodePostal, international and telephone plus the current date
    /// and time. For admin users it is prefixed with a folder under the user's Pictures directory,
    /// created if absent; otherwise the name has no folder.
    /// </summary>
    public static string ScreenShotName(int width, int height)
    {
        string strPath = "";

        if (Global.bAdmin) {
            // Creating original Directory
            string startPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + "/FreeSport-3D/";
            if (!Directory.Exists(startPath))
            {
                Directory.CreateDirectory(startPath);
            }
            strPath = startPath;
        }

        return string.Format("{0}{1}-+{2}{3}--{4}--a--{5}h{6}mn{7}s.png", strPath, accueil.CodePostal, accueil.international, accueil.telephone, DateTime.Now.ToString("dd-MM-yyyy"),DateTime.Now.ToString("HH"),DateTime.Now.ToString("mm"),DateTime.Now.ToString("ss"));
    }

    public void SaveProjectScreenShot()
    {
        takeHiResShot = true;
        cameraMain.enabled = false;
        cameraScreenshot.enabled = true;
        StartCoroutine(lancerProjectScreen());
    }

    public void TakeHiResShot()
    {
        takeHiResShot = true;
        StartCoroutine(lancerScreen());
    }

    IEnumerator lancerScreen()
    {
        // Doubles the screen size, e.g. 1920x1080 becomes 3840x2160, and overwrites the public
        // resWidth and resHeight.
        resWidth = Screen.width * 2;
        resHeight = Screen.height * 2;

        // Waiting for the end of the frame lets rendering finish before the camera is redirected
        // and pixels are read.
        yield return new WaitForEndOfFrame();

        if (takeHiResShot)
        {
            RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
            GetComponent<Camera>().targetTexture = rt;
            Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
            GetComponent<Camera>().Render();
            // ReadPixels copies from the active render texture, so rt must be active here. Target
            // and active texture are reset afterwards so the camera draws to the screen again.
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
            GetComponent<Camera>().targetTexture = null;
            RenderTexture.active = null; // added to avoid errors
            Destroy(rt);
            var bytes = screenShot.EncodeToPNG();
            Destroy(screenShot);
            var filename = ScreenShotName(resWidth, resHeight);
            // Admin users get a local file and no upload; everyone else sees the waiting overlay
            // until uploadFichier's cleanup hides it.
            if (Global.bAdmin)
            {
                enregistreImage(bytes, filename);
            }
            else
            {
                conteneurAlerte.alpha = 1;
                conteneurAlerte.interactable = true;
                conteneurAlerte.blocksRaycasts = true;
                panneauWait.SetActive(true);

                StartCoroutine(uploadFichier(bytes, filename, screenShotURL));
            }
        }
    }

    IEnumerator lancerProjectScreen()
    {
        // Half the screen size, e.g. 1920x1080 becomes 960x540.
        resWidth = Screen.width / 2;
        resHeight = Screen.height / 2;

        yield return new WaitForEndOfFrame();

        if (takeHiResShot)
        {
            RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
            cameraScreenshot.targetTexture = rt;
            Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
            cameraScreenshot.Render();
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
            cameraScreenshot.targetTexture = null;
            RenderTexture.active = null; // added to avoid errors
            Destroy(rt);
            var bytes = screenShot.EncodeToPNG();
            Destroy(screenShot);
            // The name depends only on accueil.id_projet, so repeated project shots reuse the same
            // file name.
            var filename = "thumb_project" + accueil.id_projet.ToString() + ".png";
            conteneurAlerte.alpha = 1;
            conteneurAlerte.interactable = true;
            conteneurAlerte.blocksRaycasts = true;
            panneauWait.SetActive(true);

            StartCoroutine(uploadFichier(bytes, filename, projectScreenShotURL));
        }
    }

    IEnumerator uploadFichier(byte[] bytes, string filename, string url)
    {
        Debug.Log("ENVOI SCREENSHOT");

        var form = new WWWForm();
        form.AddBinaryData("file", bytes, filename, "image/png");
        bool bProjectScreen = false;
        bool bEnvoye = false;
        // A project upload is recognized by comparing the URL with projectScreenShotURL. The first
        // one sends id_projet as id_variante and raises nb_variantes to 1; later ones send
        // id_projet + 1, e.g. 40 and then 41.
        if (url == projectScreenShotURL)
        {
            if(accueil.nb_variantes == 0)
            {
                form.AddField("id_variante", accueil.id_projet);
                accueil.nb_variantes++;
            }
            else
            {
                form.AddField("id_variante", accueil.id_projet + 1);
            }
            bProjectScreen = true;
        }
        using (UnityWebRequest webRequest = UnityWebRequest.Post(url, form))
        {
            // SET HEADER
            webRequest.SetRequestHeader("Authorization", "Bearer " + savePHP.bearerToken);
            // Request and wait for the desired page.
            yield return webRequest.SendWebRequest();

            // Every result falls through to the cleanup below. A failure is logged and shows no
            // confirmation alert; lastScreenshotURL keeps its old value.
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    break;
                case UnityWebRequest.Result.Success:
                    Debug.Log(":\nReceived: " + webRequest.downloadHandler.text);
                    // A non-JSON success body is logged as an error, like a failed upload.
                    BasicPostStructure receivedData = null;
                    try
                    {
                        receivedData = JsonUtility.FromJson<BasicPostStructure>(webRequest.downloadHandler.text);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(": JSON Error: " + e.Message);
                    }
                    if (receivedData == null || receivedData.status != "OK")
                    {
                        Debug.Log(":\nReceived: status not OK");
                    }
                    else
                    {
                        // Only an OK status with a non-empty result counts as sent. A regular shot
                        // then stores that result as lastScreenshotURL for popUpImage.
                        if (receivedData.result != null && receivedData.result != "")
                        {
                            print("Finished Uploading Screenshot to" + receivedData.result);
                            bEnvoye = true;
                            if (!bProjectScreen)
                            {
                                savePHP.lastScreenshotURL = receivedData.result;
                            }
                        }
                        else
                        {
                            Debug.Log("erreur envoi email");
                        }

                    }
                    break;
            }
        }

        Debug.Log(string.Format("Took screenshot to: {0}", filename));
        // Cleanup re-enables cameraMain and disables cameraScreenshot after every upload,
        // including regular shots that never swapped them.
        takeHiResShot = false;
        cameraScreenshot.enabled = false;
        cameraMain.enabled = true;
        conteneurAlerte.alpha = 0;
        conteneurAlerte.interactable = false;
        conteneurAlerte.blocksRaycasts = false;
        panneauWait.SetActive(false);
        // screen receives false only for a regular shot that was sent; project shots and failed
        // uploads pass true.
        scriptScreenshot.screen(bProjectScreen || !bEnvoye);
    }

    /// <summary>
    /// Writes the PNG to the path built by ScreenShotName and calls screen(false), as a successful
    /// regular upload does. It is reached only from lancerScreen, which doesn't swap cameras.
    /// </summary>
    void enregistreImage(byte[] bytes, string filename)
    {
        if (Global.bAdmin)
        {
            File.WriteAllBytes(filename, bytes);
            Debug.Log(string.Format("Took screenshot to-: {0}", filename));
            takeHiResShot = false;
            scriptScreenshot.screen(false);
        }
    }

    /// <summary>
    /// Opens the address stored by the last successful regular upload.
    /// </summary>
    public void popUpImage()
    {
        Application.OpenURL(savePHP.lastScreenshotURL);
    }
}
