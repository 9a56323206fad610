/*
 * Lets an admin place a background image behind the scene, either a file picked through
 * SimpleFileBrowser or one of three preset photos, and later clear it. Each button toggles on
 * bDejaAppliquee. When no background is shown, openBrowser opens the file dialog and LoadJPGPNG
 * loads the file into monImageFond. clicBoutonPhoto shows the preset chooser, whose choice reaches
 * afficherBGImage. When a background is already shown, either button clears it and resets the
 * cameras, sliders and panels. Going into background mode saves Global.bAccessoiresEffacables and
 * forces it off; leaving restores the saved value. Non-admin users get the alert panel instead.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SimpleFileBrowser;

// IMPORTER UNE TEXTURE DE FOND posée dans le système

public class importTexture : MonoBehaviour
{
    private string message = "";
    private float alpha = 1;
    private Texture2D matexture;
    private char pathChar = '/';
    
    public Image monImageFond;
    public Sprite pixelBleu;
    public GameObject texteImporter;
    public GameObject texteEffacer;
    public UltimateOrbitCamera cameraMain;
    public GameObject cibleCamera;
    public Slider sliderHauteur,sliderFocale;
    public EMOpenCloseMotion panneauSliders;

    /// <summary>
    /// Holds Global.bAccessoiresEffacables as it was before background mode forced it off, so the
    /// same value can be passed back to switchBAccessoiresEffacables later.
    /// </summary>
    private bool bActuAccessoireEffacable;

    /// <summary>
    /// True while a background is shown. It decides whether openBrowser and clicBoutonPhoto open a
    /// picker or clear the current background.
    /// </summary>
    private bool bDejaAppliquee = false;
    private Sprite monSprite;
    public Global scriptglobal;

    // PHOTOS PAR DEFAUT

    public CanvasGroup canvaAlertes;
    public GameObject panneauAlerte;
    public CanvasGroup canvasPhotosChoix;
    public Camera camVillage, camCampagne,camVille;
    public Sprite spriteCampagne, spriteVillage,spriteVille;

    public CanvasGroup canvasFooter,canvasPanels;
    public Canvas canvaCartouche;

    void Start()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            pathChar = '\\';
        }

        // The dialog's image filters are set once here, so that openBrowser only has to show it.
        if (Global.bAdmin)
        {
            FileBrowser.SetFilters(true,
                new FileBrowser.Filter("Images", ".jpg", ".png", ".jpeg"));
            FileBrowser.HideDialog(true);
        }
    }

    /// <summary>
    /// Puts the view back to its defaults: orbit camera on, field of view 45, height slider 0,
    /// focal slider 45, the camera lock released, and the accessories state saved in openBrowser.
    /// </summary>
    void FileWindowClosed()
    {
        print("File browser window was closed");
        // Gives back the accessories state saved when the dialog opened, because a cancel never
        // reaches LoadJPGPNG, which would otherwise restore it.
        scriptglobal.switchBAccessoiresEffacables(bActuAccessoireEffacable);
        cameraMain.enabled = true;
        cameraMain.GetComponent<Camera>().enabled = true;
        bDejaAppliquee = false;
        Camera.main.fieldOfView = 45;
        sliderHauteur.value = 0;
        sliderFocale.value = 45;
        changeHauteurCamera(0);
        bloquerCamera(false);
    }
    void Update()
    {
    }

    public void openBrowser()
    {

        if (Global.bAdmin)
        {
            // The image is disabled in both branches. Only a successful load in LoadJPGPNG enables
            // it again, so the blue pixel set in the clearing branch stays hidden.
            monImageFond.enabled = false;
            if (!bDejaAppliquee)
            {

                // The current value is saved before it is forced off; FileWindowClosed or
                // LoadJPGPNG hands it back.
                bActuAccessoireEffacable = Global.bAccessoiresEffacables;
                scriptglobal.switchBAccessoiresEffacables(false);
                // The orbit camera is turned off while the dialog is open; LoadJPGPNG0 turns it
                // back on, or FileWindowClosed after a cancel.
                cameraMain.enabled = false;

                // EXTERNALISATION DES FICHIERS
                
                    FileBrowser.ShowLoadDialog((paths) => { LoadJPGPNG0(paths[0]); },
                        () => { Debug.Log("File selection cancelled"); FileWindowClosed(); },
                        FileBrowser.PickMode.Files, false, null, null, "Load",
                        "Select");
                
            }
            else
            {
                // Clearing branch: the sprite goes back to pixelBleu, the sliders panel closes,
                // the import and erase labels swap back, and the field of view, sliders and target
                // height return to their defaults, so the next click opens the dialog again.
                monSprite = pixelBleu;

                panneauSliders.Close();

                appliqueImageFond();
                texteImporter.SetActive(true);
                texteEffacer.SetActive(false);
                bDejaAppliquee = false;
                Camera.main.fieldOfView = 45;
                sliderHauteur.value = 0;
                sliderFocale.value = 45;
                changeHauteurCamera(0);
            }
        }
        else
        {
            // Non-admin users get the alert panel, made visible and clickable, instead of a
            // picker.
            canvaAlertes.interactable = true;
            canvaAlertes.blocksRaycasts = true;
            canvaAlertes.alpha = 1f;
            panneauAlerte.SetActive(true);
        }
    }

    // PHOTOS PAR DEFAUT

    public void clicBoutonPhoto()
    {
        if (Global.bAdmin)
        {
            monImageFond.enabled = false;
            if (!bDejaAppliquee)
            {
                // Only the chooser is shown here; afficherBGImage does the switch once a photo is
                // picked.
                canvasPhotosChoix.alpha = 1f; 
                canvasPhotosChoix.blocksRaycasts = true;
                canvasPhotosChoix.interactable = true;
            }
            else
            {
                // Undoes afficherBGImage: restores the accessories flag, turns off the three
                // preset cameras, points the cartouche canvas back at the orbit camera, turns that
                // camera on, and shows the footer and panels again.
                monSprite = pixelBleu;
                scriptglobal.switchBAccessoiresEffacables(bActuAccessoireEffacable);
                camVillage.gameObject.SetActive(false);
                camVille.gameObject.SetActive(false);
                camCampagne.gameObject.SetActive(false);
                canvaCartouche.worldCamera = cameraMain.GetComponent<Camera>();
                cameraMain.enabled = true;
                cameraMain.GetComponent<Camera>().enabled = true;
                cameraMain.GetComponent<UltimateOrbitCamera>().enabled = true;
                panneauSliders.Close();
                
                canvasFooter.alpha = 1f; 
                canvasFooter.blocksRaycasts = true;
                canvasFooter.interactable = true;
                
                canvasPanels.alpha = 1f; 
                canvasPanels.blocksRaycasts = true;
                canvasPanels.interactable = true;

                appliqueImageFond();
                texteImporter.SetActive(true);
                texteEffacer.SetActive(false);
                bDejaAppliquee = false;

                if (Camera.main != null)
                {
                    Camera.main.fieldOfView = 45;
                }

                sliderHauteur.value = 0;
                sliderFocale.value = 45;
                changeHauteurCamera(0);
                
            }
        }
        else
        {
            canvaAlertes.interactable = true;
            canvaAlertes.blocksRaycasts = true;
            canvaAlertes.alpha = 1f;
            panneauAlerte.SetActive(true);
        }
    }

    /// <summary>
    /// Switches to a preset photo. It saves and disables the accessories, turns off the orbit
    /// camera, activates the preset camera that matches sImage and renders the cartouche through
    /// it, then hides the chooser, footer and panels.
    /// </summary>
    public void afficherBGImage(string sImage)
    {
        
        bDejaAppliquee = true;
        
        bActuAccessoireEffacable = Global.bAccessoiresEffacables;
        scriptglobal.switchBAccessoiresEffacables(false);
        cameraMain.enabled = false;
        cameraMain.GetComponent<Camera>().enabled = false;
        
        texteImporter.SetActive(false);
        texteEffacer.SetActive(true);

        // Matching is by substring. "village" does not contain "ville", so a name such as
        // "photo_village" reaches the second test. A name containing neither word falls back to
        // camCampagne.
        if (sImage.Contains("ville"))
        {
            camVille.gameObject.SetActive(true);
            canvaCartouche.worldCamera = camVille;
        }
        else if (sImage.Contains("village"))
        {
            camVillage.gameObject.SetActive(true);
            canvaCartouche.worldCamera = camVillage;
        }
        else 
        {
            camCampagne.gameObject.SetActive(true);
            canvaCartouche.worldCamera = camCampagne;
        }
        
        canvasPhotosChoix.alpha = 0f; 
        canvasPhotosChoix.interactable = false;
        canvasPhotosChoix.blocksRaycasts = false;
        
        canvasFooter.alpha = 0f; 
        canvasFooter.blocksRaycasts = false;
        canvasFooter.interactable = false;
                
        canvasPanels.alpha = 0f;                 
        canvasPanels.blocksRaycasts = false;
        canvasPanels.interactable = false;
    }

    

    /// <summary>
    /// The orbit camera is turned back on before the load starts. If the file is missing, the
    /// cameras are still on again.
    /// </summary>
    public void LoadJPGPNG0(string filePath)
    {
        cameraMain.enabled = true;
        cameraMain.GetComponent<Camera>().enabled = true;
        StartCoroutine(LoadJPGPNG(filePath));
    }
    IEnumerator LoadJPGPNG(string filePath)
    {
        // The saved accessories state is restored and then cleared, so a later restore without a
        // new save passes false.
        scriptglobal.switchBAccessoiresEffacables(bActuAccessoireEffacable);
        bActuAccessoireEffacable = false;
        
            // If the file does not exist, nothing else changes and bDejaAppliquee stays false, so
            // the next click opens the dialog again.
            if (System.IO.File.Exists(filePath))
            {
                bDejaAppliquee = true;
                monImageFond.enabled = true;
                // The path is turned into a file URL, and the coroutine resumes once the request
                // has finished.
                WWW wwwImage = new WWW("file:///" + filePath);
                yield return wwwImage;
                if (wwwImage.texture != null)
                {
                    matexture = wwwImage.texture;
                    // The sprite covers the whole texture, with its pivot at the centre and 128
                    // pixels per unit.
                    monSprite = Sprite.Create(matexture,new Rect(0,0,matexture.width,matexture.height),new Vector2(0.5f, 0.5f),128);
                    texteImporter.SetActive(false);
                    texteEffacer.SetActive(true);
                    panneauSliders.Open();
                    appliqueImageFond();
                }
                // The request is disposed whether or not a texture came back.
                wwwImage.Dispose();
            }
    }

    void appliqueImageFond()
    {
        monImageFond.sprite = monSprite;
    }

    public void changeHauteurCamera(float valeur)
    {
        // The camera moves relative to its current height, while the target takes valeur as an
        // absolute height. For example, with the camera at y 10 and valeur 2, the camera goes to 8
        // and the target to 2. With valeur 0, the camera stays put and the target drops to 0.
        Vector3 cible = cibleCamera.transform.position;
        Vector3 avant = cameraMain.transform.position;
        float nouvelleValeurCam = avant.y - valeur;
        cameraMain.transform.position = new Vector3(avant.x,nouvelleValeurCam,avant.z);
        cibleCamera.transform.position = new Vector3(cible.x,valeur,cible.z);
    }

    /// <summary>
    /// Only writes the static Global.bBloquerCamera flag. Whatever reads it decides how the camera
    /// reacts.
    /// </summary>
    public void bloquerCamera(bool bBloquer)
    {
        Debug.Log("BLOQUER CAMERA " + bBloquer.ToString());
        Global.bBloquerCamera = bBloquer;
    }

    

}
