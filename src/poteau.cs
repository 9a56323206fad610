/*
 * Controls one post object: it shows one of several prefab height children, fits its BoxCollider
 * to that height, and toggles a doubled post, a pare-ballon extension and attachment masks. When
 * clicked, it also copies its state into two UI toggles. Start picks a default height from Global
 * settings using palissadeFronton, indice and iDernierPremier, then applies the pare-ballon rules
 * and refreshes the masks. recupTaillePareBallon is the shared height source: switchPareBallon,
 * lancerAffMasquePB, affMasqueAttaches and majUIPoteau all read its pair of pare-ballon and
 * surrounding frame heights. Only changeHauteur and changeHauteurVolley write taille and
 * poteauActif, and Start and most mutators return at once for bBasket posts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class poteau : MonoBehaviour
{
    /// <summary>
    /// Current height step of the post, assigned only in changeHauteur and changeHauteurVolley.
    /// Normal posts use 1 to 6 and volley posts 2 to 6. activerPoteau reads it to find the
    /// highlight child, and majUIPoteau reads it to gate both toggles.
    /// </summary>
    public int taille = 1;
    /// <summary>
    /// Whether the extra children under poteau2 to poteau6 are shown. Only changeDoublePoteau sets
    /// it, and majUIPoteau mirrors it into the double toggle when the post is taller than 1.
    /// </summary>
    public bool bDouble = false;
    /// <summary>
    /// Position index of the post. Start, recupTaillePareBallon and isPoteauAngleWithPB compare it
    /// with 5, with the owning palissade's tabBase.Length minus 5, and with 11 and 39.
    /// GetPositionInMeters converts it. The default -1 matches none of these tests.
    /// </summary>
    public int indice = -1;
    public Color couleur;
    /// <summary>
    /// Child of this object holding the currently shown height, set in changeHauteur and
    /// changeHauteurVolley. changeHauteur reaches into its child 2 for the pare-ballon part at
    /// heights 2 and 3.
    /// </summary>
    public GameObject poteauActif;
    private bool bEmpecherNotificationToggle = false;
    public bool bPersonnalise = false;
    /// <summary>
    /// Chooses which scene object Start stores in paliFrontonObjet and which Global defaults apply.
    /// Values 0 and 1 expect a palissade component on that object and 2 and 3 a fronton component.
    /// Any other value falls to the default branches of recupTaillePareBallon and
    /// isPoteauAngleWithPB.
    /// </summary>
    public int palissadeFronton;

    // =0 si cet index-là est un poteau de la palissade du haut.
    // =1 si palissade du bas.
    // =2 si fronton gauche
    // =3 si fronton droit.
    public bool bVolley = false;
    /// <summary>
    /// Whether the post is raised to pare-ballon height. switchPareBallon flips or forces it, and
    /// changeHauteur uses it at heights 2 and 3 to show the extension child. While it is set,
    /// affMasqueAttaches raises the post instead of showing masks.
    /// </summary>
    public bool bPareBallon = false;
    /// <summary>
    /// Marks a post that Start leaves at its prefab height and that OnClick ignores.
    /// switchPareBallon lifts such a post to at least 3, and changeHauteur gives it its own
    /// extension rules at height 3.
    /// </summary>
    public bool bBut = false;


    // GOs
    public GameObject poteau2;
    public GameObject poteau3;
    public GameObject poteau4;
    public GameObject poteau5;
    public GameObject poteau6;

    /// <summary>
    /// Gate for doubling: changeDoublePoteau refuses to make the post double while this is below 0,
    /// but undoubling always goes through.
    /// </summary>
    public int iDoublable = 1;

    /// <summary>
    /// Written only by changeHauteurVolley: false when a height below 2 was requested and clamped
    /// to 2, true otherwise.
    /// </summary>
    public bool bPoteauVolleyADoubler = true;

    /// <summary>
    /// Scene object found by name in Start. recupTaillePareBallon, isPoteauAngleWithPB and
    /// changeHauteur read its palissade or fronton component, and most of those reads assume it was
    /// found.
    /// </summary>
    public GameObject paliFrontonObjet;

    /// <summary>
    /// Position of the post at the ends of its row. Values -1 and 1 select the junction branches
    /// everywhere. Start applies no height for any value other than -1, 0 and 1, while
    /// recupTaillePareBallon and isPoteauAngleWithPB treat such values like 0.
    /// </summary>
    public int iDernierPremier =0;

    public bool bPoteauCoteAccessoire1m = false;
    public bool bPoteauCoteAccessoire2m = false;
    public bool bPoteauCoteAccessoire3m = false;

    /// <summary>
    /// True only while Start runs on a newly created post. It lets the posts at indice 11 and 39 of
    /// palissadeFronton 2 and 3 start at height 3 and doubled, and Start clears it at the end.
    /// </summary>
    public bool bCreationProjet = false;

    /// <summary>
    /// Freezes the height: changeHauteur does nothing while this is set, and Start skips all its
    /// height rules. The pare-ballon switch and mask refresh at the end of Start still run.
    /// </summary>
    public bool bFigé = false;

    /// <summary>
    /// Read with grilleNearBut. Start lowers these posts off pare-ballon height, and majUIPoteau
    /// locks the rehausse toggle off for them. When grilleNearBut.largeurGrille is below 2,
    /// switchRehausserPoteau always ends with the pare-ballon off and the double toggle is locked
    /// off.
    /// </summary>
    public bool bNearButs = false;
    public grille grilleNearBut = null;

    /// <summary>
    /// Makes OnClick ignore the post, and makes majUIPoteau lock the double toggle off.
    /// </summary>
    public bool bNearAccessoire = false;
    public bool bNearPMR = false;
    /// <summary>
    /// Start, lancerAffMasquePB, changeHauteur, switchPareBallon and the other mutators that test
    /// this flag return immediately for these posts.
    /// </summary>
    public bool bBasket = false;

    /// <summary>
    /// Runs once when Unity starts the component. It builds a default height nouvelleTaille from
    /// Global, raises it at junctions and applies it. It then sets the pare-ballon state and masks.
    /// switchPareBallon runs after the height rules and sets the height again from
    /// recupTaillePareBallon, so for junction posts and bNearButs posts it overrides the height
    /// chosen here.
    /// </summary>
    void Start()
    {
        if (bBasket) {
            return;
        }
        // Starts as the palissadeFronton 0 default. Side 1 replaces it unless frozen, and sides 2
        // and 3 replace it in every case.
        int nouvelleTaille = Global.hauteurCadresDefaut0;

        if (bFigé) {
            nouvelleTaille = 3;
        }

        // Each branch looks up its scene object by exact name, and GameObject.Find only returns
        // active objects. If nothing matches, paliFrontonObjet stays null, which later component
        // reads on it assume will not happen.
        if (palissadeFronton == 0) {
            paliFrontonObjet = GameObject.Find("PalissadeHaut");
        } else if(palissadeFronton == 1) {
            paliFrontonObjet = GameObject.Find("palissadeBas");
            if (! bFigé) {
            nouvelleTaille = Global.hauteurCadresDefaut1;
            }
        } else if (palissadeFronton == 2) {
            paliFrontonObjet = GameObject.Find("FrontonGauche");
            // These creation posts are also doubled. The doubling still needs iDoublable to be 0
            // or more inside changeDoublePoteau, and it runs even for a frozen post.
            if (bCreationProjet && (indice==39 || indice==11)) {
                nouvelleTaille = 3;
                changeDoublePoteau(true);
            } else {
                nouvelleTaille = Global.hauteurCadresDefaut2;
            }

        } else if (palissadeFronton == 3) {
            paliFrontonObjet = GameObject.Find("FrontonDroite");
            if (bCreationProjet && (indice==39 || indice==11)) {
                nouvelleTaille = 3;
                changeDoublePoteau(true);
            } else {
                nouvelleTaille = Global.hauteurCadresDefaut3;
            }
        }



        // Si création de projet la hauteur des cadres pour les poteaux JUSTE à côté du fronton est fixée à 3.

        if (! bFigé) {
            // Only ordinary posts get the rules below; volley and bBut posts go to the branch at
            // the end.
            if(!bVolley && !bBut) {
                // iDernierPremier 0 covers inner posts, -1 and 1 the two ends; any other value
                // leaves the height unchanged.
                if (iDernierPremier==0) {
                    // With a positive Global.angleType and angles kept outside the palissade,
                    // indice 5 and tabBase.Length - 5 are junction posts. Their height may not
                    // fall below the matching fronton frame default: Defaut2 at indice 5, Defaut3
                    // at the far end.
                    if (Global.angleType>0 && !Global.bAnglesDansPalissade) {
                        // On a l'angle qu'il faut, c'est maintenant de savoir si c'est à la jonction avec la grille 0 ou la palissade.


                        if (indice==5) {
                            // Ainsi on est sur la première grille puisqu'on a bien nos angles à part.

                            // Ici, traiter le cas des grilles des côtés.
                            if (palissadeFronton<2){

                                // On vérifie la taille de la grille parallèle ou du fronton.


                                int mini = Mathf.Max (nouvelleTaille, Global.hauteurCadresDefaut2);

                                    // Example: nouvelleTaille 2 with hauteurCadresDefaut2 4 gives
                                    // 4. Fronton posts at indice 5 take no height change on this
                                    // path and keep their prefab height.
                                    changeHauteur(mini);
                            }

                        } else {
                            if (palissadeFronton<2){
                                // tabBase.Length of this palissade fixes the far junction index;
                                // if the component is missing, the height is left as it is.
                                palissade pal = paliFrontonObjet.GetComponent<palissade>();
                                if (pal) {
                                    // Example: a palissade whose tabBase.Length is 45 treats
                                    // indice 40 as its far junction post.
                                    if (indice==pal.tabBase.Length - 5) {
                                        int mini = Mathf.Max(nouvelleTaille, Global.hauteurCadresDefaut3);
                                        changeHauteur(mini);
                                    } else {
                                        changeHauteur(nouvelleTaille);
                                    }
                                }

                            } else {
                                // Fronton posts away from indice 5 simply take their side's
                                // default.
                                changeHauteur(nouvelleTaille);
                            }

                        }


                        
                    } else {
                        // Les angles sont dans la palissade. Prise en compte de la taille des cadres
                        changeHauteur(nouvelleTaille);

                    }
                    
                } else if (iDernierPremier==-1) {

                    // For the -1 end, palissade posts take at least hauteurCadresDefaut2. Fronton
                    // posts take at least hauteurCadresDefaut0 only when angles are inside the
                    // palissade; otherwise they take their own default.
                    if (palissadeFronton<2) {
                        // Et on vérifie que la première grille de la palissade ne se prolonge pas sous le fronton.

                                int mini = Mathf.Max (nouvelleTaille, Global.hauteurCadresDefaut2);
                                // Example: nouvelleTaille 1 with hauteurCadresDefaut2 3 gives 3,
                                // while nouvelleTaille 4 stays 4.
                                changeHauteur(mini);


                    } else {
                        if (Global.bAnglesDansPalissade) {
                            int mini = Mathf.Max (nouvelleTaille, Global.hauteurCadresDefaut0);
                            // Il n'y a pas d'angle à ce niveau. Mais la première grille du basket peut descendre à ce niveau.
                            changeHauteur(mini);
                        } else {
                            int mini = nouvelleTaille;
                            // Il n'y a pas d'angle à ce niveau. Mais la première grille du basket peut descendre à ce niveau.
                            changeHauteur(mini);
                        }

                        
                    }

                } else if (iDernierPremier==1) {

                    // Mirror of the -1 end: palissade posts use hauteurCadresDefaut3 as their
                    // floor, and fronton posts use hauteurCadresDefaut1 when angles are inside the
                    // palissade.
                    if (palissadeFronton<2) {
                        // Et on vérifie que la première grille de la palissade ne se prolonge pas sous le fronton.

                                int mini = Mathf.Max (nouvelleTaille, Global.hauteurCadresDefaut3);
                                changeHauteur(mini);


                    } else {
                        if (Global.bAnglesDansPalissade) {
                            int mini = Mathf.Max (nouvelleTaille, Global.hauteurCadresDefaut1);
                            // Il n'y a pas d'angle à ce niveau. Mais la première grille du basket peut descendre à ce niveau.
                            changeHauteur(mini);
                        } else {
                            int mini = nouvelleTaille;
                            // Il n'y a pas d'angle à ce niveau. Mais la première grille du basket peut descendre à ce niveau.
                            changeHauteur(mini);
                        }

                        
                    }
                }
            } else {
                // La volley est différente.
                if (!bBut && palissadeFronton<2) {
                    // Volley posts on sides 0 and 1 use the volley height table, where heights
                    // below 2 become 2. Volley posts on fronton sides, and all bBut posts, keep
                    // their prefab height here.
                    changeHauteurVolley(nouvelleTaille);
                }
            }
        }

        // Junction posts with a positive pare-ballon default are forced to pare-ballon height,
        // replacing the height set above.
        if (isPoteauAngleWithPB()) {
            switchPareBallon(true);

        } else if (bNearButs) {
            // Setting the flag first makes the non-forced switch land on false. Posts near buts
            // therefore always start at the frame height from recupTaillePareBallon, with
            // bPersonnalise false.
            bPareBallon = true;
            switchPareBallon(false);
        }

        // MAJ de l'affichage des masques.
        lancerAffMasquePB ();
        
        // Cleared here, so the flag is true only during this post's first Start.
        bCreationProjet = false;
    }

    /// <summary>
    /// Subtracts 1 from indice and divides by 4: indice 5 gives 1.0, indice 41 gives 10.0, and the
    /// default -1 gives -0.5.
    /// </summary>
    public float GetPositionInMeters()
    {
        return (indice - 1) / 4.0f;
    }

    /// <summary>
    /// On sides 0 to 3, masks are shown only for inner posts (iDernierPremier 0) whose pare-ballon
    /// height is above the current height. Other sides show them for any iDernierPremier. Example:
    /// pare-ballon 4, taille 2 and iDernierPremier 0 show them; taille 4 or iDernierPremier -1 hide
    /// them.
    /// </summary>
    void  lancerAffMasquePB() {
        if (bBasket) {
            return;
        }
        int[] tailles = recupTaillePareBallon();
        if (tailles[0] > taille) {
            if (iDernierPremier!=0 && (palissadeFronton==2 || palissadeFronton==3)) {
                affMasqueAttaches(false);
            } else if(iDernierPremier!=0 && (palissadeFronton==0 || palissadeFronton==1)) {
                affMasqueAttaches(false);
            }else{
                affMasqueAttaches(true);
            }
        } else {
            affMasqueAttaches(false);
        }
    }


    // Fonctionalités pour les butées.
    public void switchRehausserPoteau(bool bRehausser) {
        // Switches pare-ballon height as a manual change, so bPersonnalise ends true on both
        // paths. Posts for which isPoteauAngleWithPB is true are left untouched.
        if (!isPoteauAngleWithPB()) {
            // Spécial belles mères.
        if (bNearButs && grilleNearBut != null && grilleNearBut.largeurGrille<2) {
            // Beside a grilleNearBut narrower than 2, setting the flag first makes the switch
            // always end with the pare-ballon off; elsewhere it simply flips.
            bPareBallon = true;
            switchPareBallon(false, true);

        } else {
            switchPareBallon(false, true);
        }
        } 
    }




    // =============================================== //
    // ======================================= UI ==== //
    // =============================================== //


    // OnClick.
    private void OnClick()
    {
        // Selects this post for editing. It is skipped for posts near accessories, for bBut posts,
        // while Global.bModePareBallon is on, and when Global.bPoteauxEditables is off. A click
        // landing on a UI element returns before any selection state changes.
        if (!bNearAccessoire && !Global.bModePareBallon && !bBut) {
        if (Global.bPoteauxEditables)
        {
            //Bloque la notification de toggle pour limiter les envois déconnants.
            if (EventSystem.current.IsPointerOverGameObject())
                return;

            bEmpecherNotificationToggle = true;
            //Si un autre poteau était actif, on masque ses cadres dorés.
            if (Global.poteauSelec != null && Global.poteauSelec != GetComponent<poteau>())
            {
                // Only one post stays selected: the previous post's highlight is turned off and
                // Global.poteauSelec cleared before this one takes its place. Clicking the same
                // post again skips this step.
                Global.poteauSelec.activerPoteau(false);
                Global.poteauSelec = null;
            }

            //Navigue vers le panneau de taille des poteaux.
            GameObject.Find("PanelE41").GetComponent<notifierAnimPanneaux>().ouvrirPanneau41(true);
            Global.poteauSelec = GetComponent<poteau>();  //Communique le poteau cliqué.
            activerPoteau(true);                            //Active les cadres dorés de guidage.

            //Met à jour les composants de l'interface utilisateur pour limiter les actions sur le poteau non-cliqué.
            majUIPoteau();

            bEmpecherNotificationToggle = false;
        }
        }
    }
    /// <summary>
    /// Shows or hides the highlight child of the current height. Normal posts at height 1 use child
    /// 0's child 0, and taller ones use child taille-1's child 1. Volley posts use child taille-2's
    /// child 1 because volley height 2 lives in child 0. Example: taille 3 gives child 2 for a
    /// normal post and child 1 for a volley post.
    /// </summary>
    public void activerPoteau(bool bEtat)
    {
        if (bBasket) {
            return;
        }
        if (!bVolley) {
            if (taille == 1)
            {
                if (gameObject.transform.GetChild(0).GetChild(0) != null)
                    gameObject.transform.GetChild(0).GetChild(0).gameObject.SetActive(bEtat);
            }
            else
            {
                if (gameObject.transform.GetChild(taille - 1).GetChild(1) != null)
                    gameObject.transform.GetChild(taille - 1).GetChild(1).gameObject.SetActive(bEtat);
            }
            
        } else {
            if (gameObject.transform.GetChild(taille - 2).GetChild(1) != null)
                gameObject.transform.GetChild(taille - 2).GetChild(1).gameObject.SetActive(bEtat);
        }
    }
    /// <summary>
    /// Automatic form, in which bPersonnalise ends up equal to the requested state.
    /// </summary>
    public void changeDoublePoteau(bool bPoteauDouble)
    {
        changeDoublePoteau(bPoteauDouble, false);
    }
    /// <summary>
    /// Doubling needs iDoublable of 0 or more, while undoubling always goes through. Child 0 of
    /// each of poteau2 to poteau6 is switched together with bDouble. A manual call marks the post
    /// customised whatever the state; an automatic call sets bPersonnalise to bPoteauDouble, so an
    /// automatic undouble clears it. Example: iDoublable -1 with bPoteauDouble true changes
    /// nothing.
    /// </summary>
    public void changeDoublePoteau(bool bPoteauDouble, bool bManuel)
    {
        if (bBasket) {
            return;
        }
        if (iDoublable>-1 && bPoteauDouble || !bPoteauDouble) {
        GameObject p2 = poteau2.transform.GetChild(0).gameObject;
        GameObject p3 = poteau3.transform.GetChild(0).gameObject;
        GameObject p4 = poteau4.transform.GetChild(0).gameObject;
        GameObject p5 = poteau5.transform.GetChild(0).gameObject;
        GameObject p6 = poteau6.transform.GetChild(0).gameObject;

        bDouble = bPoteauDouble;
        p2.SetActive(bDouble);
        p3.SetActive(bDouble);
        p4.SetActive(bDouble);
        p5.SetActive(bDouble);
        p6.SetActive(bDouble);

        bPersonnalise = bManuel ? true : bPoteauDouble;
        }
    }

    /// <summary>
    /// Copies this post's state into the double and rehausse toggles with SetIsOnWithoutNotify, so
    /// their change callbacks do not fire. The toggles are found by name on every call, so both
    /// objects must exist and be active in the scene.
    /// </summary>
    private void majUIPoteau()
    {
        if (taille > 1)
        {


            // Posts beside a grilleNearBut narrower than 2, or near an accessory, cannot be
            // doubled from the UI, so the toggle is forced off and locked. Height-1 posts below
            // are locked the same way.
            if ((bNearButs && grilleNearBut != null && grilleNearBut.largeurGrille<2) || bNearAccessoire) {
                GameObject.Find("TogglePoteauDouble").GetComponent<Toggle>().SetIsOnWithoutNotify(false);
                GameObject.Find("TogglePoteauDouble").GetComponent<Toggle>().interactable = false;
            } else {
                GameObject.Find("TogglePoteauDouble").GetComponent<Toggle>().SetIsOnWithoutNotify(bDouble);
                GameObject.Find("TogglePoteauDouble").GetComponent<Toggle>().interactable = true;
            }

        }
        else
        {
            GameObject.Find("TogglePoteauDouble").GetComponent<Toggle>().SetIsOnWithoutNotify(false);
            GameObject.Find("TogglePoteauDouble").GetComponent<Toggle>().interactable = false;
        }

        // h is this post's pare-ballon height. The rehausse toggle is usable only when h is
        // positive and the post is not taller than h, except near buts, where it stays locked off.
        // It shows as on only when bPareBallon is set and taille equals h. Example: h 4, taille 4
        // and bPareBallon show on; taille 2 shows off but usable; taille 5 or h 0 lock it off.
        int h = recupTaillePareBallon ()[0];

        if (taille <= h && h > 0) {
            // Poteaux où il y a le pare-ballon forcément !
            if (bNearButs) {
            GameObject.Find ("TogglePoteauRehausse").GetComponent<Toggle>().SetIsOnWithoutNotify (false);
            GameObject.Find ("TogglePoteauRehausse").GetComponent<Toggle>().interactable = false;
            } else {
            GameObject.Find ("TogglePoteauRehausse").GetComponent<Toggle>().SetIsOnWithoutNotify (bPareBallon && taille==h);
            GameObject.Find ("TogglePoteauRehausse").GetComponent<Toggle>().interactable = true;
            }
        } else {
            GameObject.Find ("TogglePoteauRehausse").GetComponent<Toggle>().SetIsOnWithoutNotify (false);
            GameObject.Find ("TogglePoteauRehausse").GetComponent<Toggle>().interactable = false;
        }
    }

    // Fonctions relatives à la palissade.
    public void changeHauteur(int hauteur)
    {
        // Heights 1 to 6 map to children 0 to 5. The matching child becomes poteauActif and is
        // shown while the other five are hidden, so the object needs at least six children. The
        // collider's z size is the height plus 0.1 and its centre is half of that, keeping its
        // base at local z 0; height 3 gives size 3.1 and centre 1.55. taille takes the requested
        // value before the switch, even in the default branch.
        if (bBasket) {
            return;
        }
        if (!bFigé) {
        taille = hauteur;
        BoxCollider bc = gameObject.GetComponent<BoxCollider>();
        switch (hauteur)
        {
            case 1:
                //Le poteau01 sera actif.
                poteauActif = gameObject.transform.GetChild(0).gameObject;
                poteauActif.SetActive(true);
                //On désactive le reste.
                gameObject.transform.GetChild(1).gameObject.SetActive(false);

                gameObject.transform.GetChild(2).gameObject.SetActive(false);
                gameObject.transform.GetChild(3).gameObject.SetActive(false);
                gameObject.transform.GetChild(4).gameObject.SetActive(false);
                gameObject.transform.GetChild(5).gameObject.SetActive(false);

                // Collider.
                bc.size = new Vector3(0.5f,0.5f,1.1f);
                bc.center = new Vector3(0,0,0.55f);

                break;
            case 2:
                
                //Le poteau02 sera actif.
                poteauActif = gameObject.transform.GetChild(1).gameObject;
                gameObject.transform.GetChild(0).gameObject.SetActive(false);
                poteauActif.SetActive(true);
                //On désactive le reste.
                gameObject.transform.GetChild(2).gameObject.SetActive(false);

                gameObject.transform.GetChild(3).gameObject.SetActive(false);
                gameObject.transform.GetChild(4).gameObject.SetActive(false);
                gameObject.transform.GetChild(5).gameObject.SetActive(false);

                // Collider.
                bc.size = new Vector3(0.5f,0.5f,2.1f);
                bc.center = new Vector3(0,0,1.05f);

                // At height 2, child 2 of the shown post follows bPareBallon.
                if (bPareBallon) {
                        poteauActif.transform.GetChild (2).gameObject.SetActive (true);
                } else {
                        poteauActif.transform.GetChild (2).gameObject.SetActive (false);
                }

                break;
            case 3:
                //Le poteau03 sera actif.


                poteauActif = gameObject.transform.GetChild(2).gameObject;
                gameObject.transform.GetChild(0).gameObject.SetActive(false);
                gameObject.transform.GetChild(1).gameObject.SetActive(false);
                poteauActif.SetActive(true);
                
                // Posts that are not bBut treat child 2 at height 3 the same way as at height 2.
                if (!bBut) {
                if (bPareBallon) {
                        poteauActif.transform.GetChild (2).gameObject.SetActive (true);
                } else {
                        poteauActif.transform.GetChild (2).gameObject.SetActive (false);
                }
                } else {
                    // For a bBut post with the pare-ballon on, the extension is shown only on
                    // fronton sides whose defaults are pare-ballon 3 over frames 2. This path
                    // needs a fronton component on paliFrontonObjet. Its case50 picks sub-child 0
                    // when it is greater than indice and sub-child 1 otherwise. Example: case50 20
                    // and indice 11 show sub-child 0.
                    if (bPareBallon) {
                        if (((palissadeFronton==2 && Global.hauteurPareBallonDefaut2==3 && Global.hauteurCadresDefaut2==2) ||
                        (palissadeFronton==3 && Global.hauteurPareBallonDefaut3==3 && Global.hauteurCadresDefaut3==2))) {
                            poteauActif.transform.GetChild(2).gameObject.SetActive (true);
                            if (paliFrontonObjet.GetComponent<fronton>().case50>indice) {
                                poteauActif.transform.GetChild(2).GetChild(0).gameObject.SetActive(true);
                            } else {
                                poteauActif.transform.GetChild(2).GetChild(1).gameObject.SetActive(true);
                            }
                        } else {

                        // Every other bBut case hides the extension together with both of its
                        // sub-children.
                        poteauActif.transform.GetChild (2).gameObject.SetActive (false);
                        poteauActif.transform.GetChild (2).GetChild (0).gameObject.SetActive (false);
                        poteauActif.transform.GetChild (2).GetChild (1).gameObject.SetActive (false);
                        }
                    } else {
                        poteauActif.transform.GetChild (2).gameObject.SetActive (false);
                        poteauActif.transform.GetChild (2).GetChild (0).gameObject.SetActive (false);
                        poteauActif.transform.GetChild (2).GetChild (1).gameObject.SetActive (false);
                    }
                }

                gameObject.transform.GetChild(3).gameObject.SetActive(false);
                gameObject.transform.GetChild(4).gameObject.SetActive(false);
                gameObject.transform.GetChild(5).gameObject.SetActive(false);

                // Collider.
                bc.size = new Vector3(0.5f,0.5f,3.1f);
                bc.center = new Vector3(0,0,1.55f);
                break;
            // Heights 4 to 6 have no pare-ballon child handling; only the shown child and the
            // collider change.
            case 4:
                poteauActif = gameObject.transform.GetChild(3).gameObject;
                gameObject.transform.GetChild(0).gameObject.SetActive(false);
                gameObject.transform.GetChild(1).gameObject.SetActive(false);
                gameObject.transform.GetChild(2).gameObject.SetActive(false);
                poteauActif.SetActive(true);
                gameObject.transform.GetChild(4).gameObject.SetActive(false);
                gameObject.transform.GetChild(5).gameObject.SetActive(false);

                // Collider.
                bc.size = new Vector3(0.5f,0.5f,4.1f);
                bc.center = new Vector3(0,0,2.05f);
                break;
            case 5:
                poteauActif = gameObject.transform.GetChild(4).gameObject;
                gameObject.transform.GetChild(0).gameObject.SetActive(false);
                gameObject.transform.GetChild(1).gameObject.SetActive(false);
                gameObject.transform.GetChild(2).gameObject.SetActive(false);
                gameObject.transform.GetChild(3).gameObject.SetActive(false);
                gameObject.transform.GetChild(5).gameObject.SetActive(false);
                poteauActif.SetActive(true);

                // Collider.
                bc.size = new Vector3(0.5f,0.5f,5.1f);
                bc.center = new Vector3(0,0,2.55f);
                break;
            case 6:
                poteauActif = gameObject.transform.GetChild(5).gameObject;
                gameObject.transform.GetChild(0).gameObject.SetActive(false);
                gameObject.transform.GetChild(1).gameObject.SetActive(false);
                gameObject.transform.GetChild(2).gameObject.SetActive(false);
                gameObject.transform.GetChild(3).gameObject.SetActive(false);
                gameObject.transform.GetChild(4).gameObject.SetActive(false);
                poteauActif.SetActive(true);

                // Collider.
                bc.size = new Vector3(0.5f,0.5f,6.1f);
                bc.center = new Vector3(0,0,3.05f);
                break;
            // Any height outside 1 to 6 falls back to child 0.
            default:
                //Le poteau01 sera actif.
                poteauActif = gameObject.transform.GetChild(0).gameObject;
                poteauActif.SetActive(true);
                //On désactive le reste.
                gameObject.transform.GetChild(1).gameObject.SetActive(false);

                gameObject.transform.GetChild(2).gameObject.SetActive(false);
                gameObject.transform.GetChild(3).gameObject.SetActive(false);
                gameObject.transform.GetChild(4).gameObject.SetActive(false);
                gameObject.transform.GetChild(5).gameObject.SetActive(false);

                // Collider.
                bc.size = new Vector3(0.5f,0.5f,1.1f);
                bc.center = new Vector3(0,0,0.55f);
                break;
        }
        }
    }

    /// <summary>
    /// Volley variant with five children: heights 2 to 6 map to children 0 to 4, and the collider
    /// uses the same height-plus-0.1 rule as changeHauteur. Unlike changeHauteur it checks neither
    /// bFigé nor bBasket. A height above 6 still sets taille but matches no case, so the shown
    /// child and collider stay as they were. Example: 1 becomes 2, clears bPoteauVolleyADoubler and
    /// shows child 0 with a 2.1 collider.
    /// </summary>
    public void changeHauteurVolley(int hauteur)
    {
        if (hauteur < 2) {
            bPoteauVolleyADoubler = false;
            hauteur = 2;
        } else {
            bPoteauVolleyADoubler = true;
        }

        taille = hauteur;
        BoxCollider bc = gameObject.GetComponent<BoxCollider>();
        switch (hauteur)
        {
            case 2:
                //Le poteau01 sera actif.
                poteauActif = gameObject.transform.GetChild(0).gameObject;
                poteauActif.SetActive(true);
                //On désactive le reste.
                gameObject.transform.GetChild(1).gameObject.SetActive(false);

                gameObject.transform.GetChild(2).gameObject.SetActive(false);
                gameObject.transform.GetChild(3).gameObject.SetActive(false);
                gameObject.transform.GetChild(4).gameObject.SetActive(false);

                // Collider.
                bc.size = new Vector3(0.5f,0.5f,2.1f);
                bc.center = new Vector3(0,0,1.05f);

                break;
            case 3:
                
                //Le poteau02 sera actif.
                poteauActif = gameObject.transform.GetChild(1).gameObject;
                gameObject.transform.GetChild(0).gameObject.SetActive(false);
                poteauActif.SetActive(true);
                //On désactive le reste.
                gameObject.transform.GetChild(2).gameObject.SetActive(false);

                gameObject.transform.GetChild(3).gameObject.SetActive(false);
                gameObject.transform.GetChild(4).gameObject.SetActive(false);

                // Collider.
                bc.size = new Vector3(0.5f,0.5f,3.1f);
                bc.center = new Vector3(0,0,1.55f);
                break;
            case 4:
                //Le poteau03 sera actif.


                poteauActif = gameObject.transform.GetChild(2).gameObject;
                gameObject.transform.GetChild(0).gameObject.SetActive(false);
                gameObject.transform.GetChild(1).gameObject.SetActive(false);

                poteauActif.SetActive(true);

                gameObject.transform.GetChild(3).gameObject.SetActive(false);
                gameObject.transform.GetChild(4).gameObject.SetActive(false);

                // Collider.
                bc.size = new Vector3(0.5f,0.5f,4.1f);
                bc.center = new Vector3(0,0,2.05f);
                break;
            case 5:
                poteauActif = gameObject.transform.GetChild(3).gameObject;
                gameObject.transform.GetChild(0).gameObject.SetActive(false);
                gameObject.transform.GetChild(1).gameObject.SetActive(false);
                gameObject.transform.GetChild(2).gameObject.SetActive(false);

                poteauActif.SetActive(true);
                gameObject.transform.GetChild(4).gameObject.SetActive(false);

                // Collider.
                bc.size = new Vector3(0.5f,0.5f,5.1f);
                bc.center = new Vector3(0,0,2.55f);
                break;
            case 6:
                poteauActif = gameObject.transform.GetChild(4).gameObject;
                gameObject.transform.GetChild(0).gameObject.SetActive(false);
                gameObject.transform.GetChild(1).gameObject.SetActive(false);
                gameObject.transform.GetChild(2).gameObject.SetActive(false);
                gameObject.transform.GetChild(3).gameObject.SetActive(false);

                poteauActif.SetActive(true);

                // Collider.
                bc.size = new Vector3(0.5f,0.5f,6.1f);
                bc.center = new Vector3(0,0,3.05f);
                break;
        }
    }


    

    // Fonctions relatives au pare-ballon.
    public void switchPareBallon(bool bForce)
    {
        // Shorthand that records the change as automatic.
        switchPareBallon (bForce, false);
    }
    /// <summary>
    /// bForce true always turns the pare-ballon on and clears bPersonnalise; bForce false flips
    /// bPareBallon and sets bPersonnalise to bManuel. The new height is the pare-ballon height when
    /// on and the frame height when off. A pare-ballon height of 0 falls back to the frame height.
    /// Example: pareb 0 and cadre 2, forced on, give height 2 while bPareBallon stays true.
    /// </summary>
    public void switchPareBallon(bool bForce, bool bManuel)
    {
        if (bBasket) {
            return;
        }
        bPareBallon = bForce || ! bPareBallon;
        bPersonnalise = !bForce ? bManuel : !bForce;
        
        int[] tailles = recupTaillePareBallon();

        int t = bPareBallon ? tailles[0] : tailles[1];
        if (t == 0) {
            t = tailles[1];
        }
        // bBut posts never go below 3: heights 0 to 3 become 3, and 4 and above pass through.
        // Example: frame height 2 with the pare-ballon off gives 3.
        if (bBut) {
            if (t<4) {
                t = 3;
            }
        }

        

        if (!bVolley) {
            changeHauteur(t);
        } else {
            changeHauteurVolley(t);   
        }

        // The masks depend on the height just applied, so they are refreshed last.
        lancerAffMasquePB ();
    }

    /// <summary>
    /// Builds pareb from Global pare-ballon defaults, and cadre as the larger of two neighbour
    /// heights gathered in tabCadres. Inner posts use their own side's default. Junction posts take
    /// the larger of their own and the adjoining side's default, and read one neighbour from the
    /// adjoining object's premiereGrille or derniereGrille. Example: side 0, iDernierPremier -1,
    /// Defaut0 2, Defaut2 4 and neighbours 3 and 2 return {4, 3}.
    /// </summary>
    public int[] recupTaillePareBallon() {
        // Retourne un tableau pour savoir quelle est la hauteur du pare-ballon et des cadres alentours.
        // 0: pare-ballon
        // 1: cadre

        int pareb;
        int cadre;
        int[] tabCadres = new int[2];
        switch (palissadeFronton) {
            case 0:
                if (iDernierPremier==-1) {
                    pareb = Mathf.Max (Global.hauteurPareBallonDefaut0, Global.hauteurPareBallonDefaut2);

                    // One neighbour comes from FrontonGauche's premiereGrille and the other from
                    // this palissade's getHauteurPrecNextGrille with 1; both objects are looked up
                    // on every call.
                    tabCadres[0] = UnityEngine.GameObject.Find("FrontonGauche").GetComponent<fronton>().premiereGrille.taille;
                    tabCadres[1] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, 1);
                } else if (iDernierPremier==1) {
                    pareb = Mathf.Max(Global.hauteurPareBallonDefaut0, Global.hauteurPareBallonDefaut3);

                    tabCadres[0] = UnityEngine.GameObject.Find("FrontonDroite").GetComponent<fronton>().premiereGrille.taille;
                    tabCadres[1] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, -1);
                } else {
                    if (Global.angleType>0 && !Global.bAnglesDansPalissade) {
                        // Requires a palissade component on paliFrontonObjet, since its
                        // tabBase.Length locates the far junction post.
                        int len = paliFrontonObjet.GetComponent<palissade>().tabBase.Length;
                        // The two angle junction posts use the same neighbour lookups; only which
                        // fronton default is paired with Defaut0 differs.
                        if (indice==5 || indice==len-5) {
                            if (indice==5) {
                                pareb = Mathf.Max (Global.hauteurPareBallonDefaut2, Global.hauteurPareBallonDefaut0);
                                tabCadres[0] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, -1) ;
                                tabCadres[1] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, 1);
                            } else {
                                pareb = Mathf.Max (Global.hauteurPareBallonDefaut3, Global.hauteurPareBallonDefaut0);
                                tabCadres[0] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, -1);
                                tabCadres[1] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, 1);
                            }
                        } else {
                            pareb = Global.hauteurPareBallonDefaut0;
                            tabCadres[0] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, -1);
                            tabCadres[1] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, 1);
                        } 
                    } else {
                        pareb = Global.hauteurPareBallonDefaut0;
                        tabCadres[0] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, -1);
                        tabCadres[1] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, 1);
                    }
                }
                // Only the maximum is kept, so which slot holds which neighbour does not change
                // the result.
                cadre = Mathf.Max (tabCadres[0], tabCadres[1]);
                break;
            case 1:
                if (iDernierPremier==-1) {
                    pareb = Mathf.Max (Global.hauteurPareBallonDefaut1, Global.hauteurPareBallonDefaut2);
                    tabCadres[0] = UnityEngine.GameObject.Find("FrontonGauche").GetComponent<fronton>().derniereGrille.taille;
                    tabCadres[1] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, 1);
                } else if (iDernierPremier==1) {
                    pareb = Mathf.Max (Global.hauteurPareBallonDefaut1, Global.hauteurPareBallonDefaut3);
                    // Here the fronton neighbour fills slot 1 and the palissade neighbour slot 0,
                    // the reverse of the -1 branch; the maximum comes out the same.
                    tabCadres[1] = UnityEngine.GameObject.Find("FrontonDroite").GetComponent<fronton>().derniereGrille.taille;
                    tabCadres[0] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, -1);
                } else {
                    if (Global.angleType>0 && !Global.bAnglesDansPalissade) {
                        int len = paliFrontonObjet.GetComponent<palissade>().tabBase.Length;
                        if (indice==5 || indice==len-5) {
                            if (indice==5) {
                                pareb = Mathf.Max (Global.hauteurPareBallonDefaut2, Global.hauteurPareBallonDefaut1);
                                tabCadres[0] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, -1) ;
                                tabCadres[1] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, 1);
                            } else {
                                pareb = Mathf.Max (Global.hauteurPareBallonDefaut3, Global.hauteurPareBallonDefaut1);
                                tabCadres[0] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, -1);
                                tabCadres[1] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, 1);
                            }
                        } else {
                            pareb = Global.hauteurPareBallonDefaut1;
                            tabCadres[0] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, -1);
                            tabCadres[1] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, 1);
                        } 
                    } else {
                        pareb = Global.hauteurPareBallonDefaut1;
                        tabCadres[0] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, -1);
                        tabCadres[1] = paliFrontonObjet.GetComponent<palissade>().getHauteurPrecNextGrille (indice, 1);
                    }
                }
                cadre = Mathf.Max (tabCadres[0], tabCadres[1]);
                break;
            case 2:
                if (iDernierPremier==-1) {
                    // On fronton ends, angles outside the palissade use only Defaut2. Otherwise
                    // the larger of Defaut2 and the adjoining palissade's Defaut0 is used. The
                    // neighbour is PalissadeHaut's premiereGrille in both cases.
                    if (Global.angleType>0 && !Global.bAnglesDansPalissade) {
                        pareb = Global.hauteurPareBallonDefaut2;
                        tabCadres[0] = UnityEngine.GameObject.Find("PalissadeHaut").GetComponent<palissade>().premiereGrille.taille;
                        tabCadres[1] = paliFrontonObjet.GetComponent<fronton>().getHauteurPrecNextGrille (indice, 1);
                    } else {
                        pareb = Mathf.Max(Global.hauteurPareBallonDefaut2, Global.hauteurPareBallonDefaut0);
                        
                        tabCadres[0] = UnityEngine.GameObject.Find("PalissadeHaut").GetComponent<palissade>().premiereGrille.taille;
                        tabCadres[1] = paliFrontonObjet.GetComponent<fronton>().getHauteurPrecNextGrille (indice, 1);
                    }
                } else if (iDernierPremier==1) {
                    // At the other end the neighbour is palissadeBas's premiereGrille and the
                    // adjoining default is Defaut1.
                    if (Global.angleType>0 && !Global.bAnglesDansPalissade) {
                        pareb = Global.hauteurPareBallonDefaut2;
                        tabCadres[1] = UnityEngine.GameObject.Find("palissadeBas").GetComponent<palissade>().premiereGrille.taille;
                        tabCadres[0] = paliFrontonObjet.GetComponent<fronton>().getHauteurPrecNextGrille (indice, -1);
                    } else {
                        pareb = Mathf.Max(Global.hauteurPareBallonDefaut2, Global.hauteurPareBallonDefaut1);
                        
                        tabCadres[1] = UnityEngine.GameObject.Find("palissadeBas").GetComponent<palissade>().premiereGrille.taille;
                        tabCadres[0] = paliFrontonObjet.GetComponent<fronton>().getHauteurPrecNextGrille (indice, -1);
                    }
                } else {
                    pareb = Global.hauteurPareBallonDefaut2;
                    // Inner fronton posts allow a missing scene object: both neighbours then stay
                    // 0 and cadre comes out 0.
                    if (paliFrontonObjet!=null) {
                        tabCadres[1] = paliFrontonObjet.GetComponent<fronton>().getHauteurPrecNextGrille (indice, 1);
                        tabCadres[0] = paliFrontonObjet.GetComponent<fronton>().getHauteurPrecNextGrille (indice, -1);
                    }
                }
                cadre = Mathf.Max (tabCadres[0], tabCadres[1]);
                break;
            case 3:
                if (iDernierPremier==-1) {
                    if (Global.angleType>0 && !Global.bAnglesDansPalissade) {
                        pareb = Global.hauteurPareBallonDefaut3;
                        // palissadeFronton 3 mirrors 2, but reads each palissade's derniereGrille
                        // and uses Defaut3 as its own default.
                        tabCadres[0] = UnityEngine.GameObject.Find("PalissadeHaut").GetComponent<palissade>().derniereGrille.taille;
                        tabCadres[1] = paliFrontonObjet.GetComponent<fronton>().getHauteurPrecNextGrille (indice, 1);
                    } else {
                        pareb = Mathf.Max(Global.hauteurPareBallonDefaut3, Global.hauteurPareBallonDefaut0);
                        
                        tabCadres[0] = UnityEngine.GameObject.Find("PalissadeHaut").GetComponent<palissade>().derniereGrille.taille;
                        tabCadres[1] = paliFrontonObjet.GetComponent<fronton>().getHauteurPrecNextGrille (indice, 1);
                    }
                } else if (iDernierPremier==1) {
                    if (Global.angleType>0 && !Global.bAnglesDansPalissade) {
                        pareb = Global.hauteurPareBallonDefaut3;
                        tabCadres[1] = UnityEngine.GameObject.Find("palissadeBas").GetComponent<palissade>().derniereGrille.taille;
                        tabCadres[0] = paliFrontonObjet.GetComponent<fronton>().getHauteurPrecNextGrille (indice, -1);
                    } else {
                        pareb = Mathf.Max(Global.hauteurPareBallonDefaut3, Global.hauteurPareBallonDefaut1);
                        
                        tabCadres[1] = UnityEngine.GameObject.Find("palissadeBas").GetComponent<palissade>().derniereGrille.taille;
                        tabCadres[0] = paliFrontonObjet.GetComponent<fronton>().getHauteurPrecNextGrille (indice, -1);
                    }
                } else {
                    pareb = Global.hauteurPareBallonDefaut3;
                    if (paliFrontonObjet!=null) {
                        tabCadres[1] = paliFrontonObjet.GetComponent<fronton>().getHauteurPrecNextGrille (indice, 1);
                        tabCadres[0] = paliFrontonObjet.GetComponent<fronton>().getHauteurPrecNextGrille (indice, -1);
                    }
                }
                cadre = Mathf.Max (tabCadres[0], tabCadres[1]);
                break;
            // Any other side reads no neighbours: cadre is the side-0 frame default, and pareb
            // uses the side-0 pare-ballon default, joined with Defaut2 or Defaut3 at the ends.
            default:
                if (iDernierPremier==-1) {
                    pareb = Mathf.Max(Global.hauteurPareBallonDefaut0, Global.hauteurPareBallonDefaut2);
                } else if (iDernierPremier==1) {
                    pareb = Mathf.Max(Global.hauteurPareBallonDefaut0, Global.hauteurPareBallonDefaut3);
                } else {
                    pareb = Global.hauteurPareBallonDefaut0;
                }
                cadre = Global.hauteurCadresDefaut0;
                break;
        }
        // pareb is always assigned on every path, so the returned array is always complete. Its
        // element 1 is cadre, not tabCadres[1].
        return new int[] {pareb,cadre};
    }

    /// <summary>
    /// Tells whether a post is a junction post with a positive pare-ballon default; Start forces
    /// these on and switchRehausserPoteau skips them. Ends of any side qualify when the largest of
    /// the defaults involved is above 0. Inner posts qualify only on sides 0 and 1, with a positive
    /// angleType, at indice 5 or tabBase.Length - 5. Example: side 1, iDernierPremier 1, Defaut1 0
    /// and Defaut3 2 give true.
    /// </summary>
    public bool isPoteauAngleWithPB() {
        // Palissade du haut. Les bases faisant des angles par rapport aux frontons.
        
        switch (palissadeFronton) {
        case 0:
            if (iDernierPremier==-1) {
                    if (Mathf.Max (Global.hauteurPareBallonDefaut0, Global.hauteurPareBallonDefaut2) <= 0) {
                        return false;
                    } else {
                        return true;
                    }
                } else if (iDernierPremier==1) {
                    if (Mathf.Max (Global.hauteurPareBallonDefaut0, Global.hauteurPareBallonDefaut3) <= 0) {
                        return false;
                    } else {
                        return true;
                    }
                } else {
                    // Unlike recupTaillePareBallon, this test does not require angles outside the
                    // palissade; bAnglesDansPalissade only decides which defaults are checked
                    // below.
                    if (Global.angleType>0) {
                        int len = paliFrontonObjet.GetComponent<palissade>().tabBase.Length;
                        if (indice==5 || indice==len-5) {
                            if (!Global.bAnglesDansPalissade) {
                                if (indice==5) {
                                    if (Mathf.Max (Global.hauteurPareBallonDefaut2, Global.hauteurPareBallonDefaut0) <= 0) {
                                        return false;
                                    } else {
                                        return true;
                                    }
                                } else {
                                    if (Mathf.Max (Global.hauteurPareBallonDefaut3, Global.hauteurPareBallonDefaut0) <= 0) {
                                        return false;
                                    } else {
                                        return true;
                                    }
                                }
                            } else {
                                // With angles inside the palissade, only the palissade's own
                                // default counts at both junction positions.
                                if (indice==5) {
                                    if (Global.hauteurPareBallonDefaut0 <= 0) {
                                        return false;
                                    } else {
                                        return true;
                                    }
                                } else {
                                    if (Global.hauteurPareBallonDefaut0 <= 0) {
                                        return false;
                                    } else {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            break;
        case 1:
            if (iDernierPremier==-1) {
                    if (Mathf.Max (Global.hauteurPareBallonDefaut1, Global.hauteurPareBallonDefaut2) <= 0) {
                        return false;
                    } else {
                        return true;
                    }
                } else if (iDernierPremier==1) {
                    if (Mathf.Max (Global.hauteurPareBallonDefaut1, Global.hauteurPareBallonDefaut3) <= 0) {
                        return false;
                    } else {
                        return true;
                    }
                } else {
                    if (Global.angleType>0) {
                        int len = paliFrontonObjet.GetComponent<palissade>().tabBase.Length;
                        if (indice==5 || indice==len-5) {
                            if (!Global.bAnglesDansPalissade) {
                                if (indice==5) {
                                    if (Mathf.Max (Global.hauteurPareBallonDefaut2, Global.hauteurPareBallonDefaut1) <= 0) {
                                        return false;
                                    } else {
                                        return true;
                                    }
                                } else {
                                    if (Mathf.Max (Global.hauteurPareBallonDefaut3, Global.hauteurPareBallonDefaut1) <= 0) {
                                        return false;
                                    } else {
                                        return true;
                                    }
                                }
                            } else {
                                if (indice==5) {
                                    if (Global.hauteurPareBallonDefaut1 <= 0) {
                                        return false;
                                    } else {
                                        return true;
                                    }
                                } else {
                                    if (Global.hauteurPareBallonDefaut1 <= 0) {
                                        return false;
                                    } else {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            break;
        case 2:
                // Inner fronton posts never qualify; only the two ends are tested.
                if (iDernierPremier==-1) {
                    if (Global.angleType>0 && !Global.bAnglesDansPalissade) {
                        if (Global.hauteurPareBallonDefaut2 <= 0) {
                            return false;
                        } else {
                            return true;
                        }
                    } else {
                        if (Mathf.Max (Global.hauteurPareBallonDefaut2, Global.hauteurPareBallonDefaut0) <= 0) {
                            return false;
                        } else {
                            return true;
                        }
                    }
                } else if (iDernierPremier==1) {
                    if (Global.angleType>0 && !Global.bAnglesDansPalissade) {
                        if (Global.hauteurPareBallonDefaut2 <= 0) {
                            return false;
                        } else {
                            return true;
                        }
                    } else {
                        if (Mathf.Max (Global.hauteurPareBallonDefaut2, Global.hauteurPareBallonDefaut1) <= 0) {
                            return false;
                        } else {
                            return true;
                        }
                    }
                }
            break;
        case 3:
            if (iDernierPremier==-1) {
                if (Global.angleType>0 && !Global.bAnglesDansPalissade) {
                    if (Global.hauteurPareBallonDefaut3 <= 0) {
                            return false;
                        } else {
                            return true;
                        }
                } else {
                    if (Mathf.Max (Global.hauteurPareBallonDefaut3, Global.hauteurPareBallonDefaut0) <= 0) {
                            return false;
                        } else {
                            return true;
                        }
                }
            } else if (iDernierPremier==1) {
                if (Global.angleType>0 && !Global.bAnglesDansPalissade) {
                    if (Global.hauteurPareBallonDefaut3 <= 0) {
                            return false;
                        } else {
                            return true;
                        }
                } else {
                        if (Mathf.Max (Global.hauteurPareBallonDefaut3, Global.hauteurPareBallonDefaut1) <= 0) {
                            return false;
                        } else {
                            return true;
                        }
                }
            }
            break;
        default:
            if (iDernierPremier==-1) {
                    if (Mathf.Max (Global.hauteurPareBallonDefaut0, Global.hauteurPareBallonDefaut2) <= 0) {
                            return false;
                        } else {
                            return true;
                        }
                } else if (iDernierPremier==1) {
                    if (Mathf.Max (Global.hauteurPareBallonDefaut0, Global.hauteurPareBallonDefaut3) <= 0) {
                            return false;
                        } else {
                            return true;
                        }
                }
            break;
        }

        // Every case that finds no qualifying junction ends here with false.
        return false;
    }


    // Fonctions pour le toggle "active/désactive les masques de poteau".
    public void affMasqueAttaches(bool bAfficher) {
        
        // Works on the first poteauAttaches found under this post. GetComponentInChildren without
        // arguments skips inactive objects, so if it finds nothing, the method does nothing.
        if (bBasket) {
            return;
        }
        poteauAttaches pa = gameObject.GetComponentInChildren<poteauAttaches>();
       
        if (pa != null) {
            // All five masks are hidden first, so a call with bAfficher false just clears them.
            pa.transform.GetChild(0).gameObject.SetActive(false);
            pa.transform.GetChild(1).gameObject.SetActive(false);
            pa.transform.GetChild(2).gameObject.SetActive(false);
            pa.transform.GetChild(3).gameObject.SetActive(false);
            pa.transform.GetChild(4).gameObject.SetActive(false);

            if (bAfficher) {
                int[] tailles = recupTaillePareBallon();
                // Without the pare-ballon, pare-ballon height h shows mask child h-2, but heights
                // 2 and 3 show nothing when the frame height already reaches them. Heights outside
                // 2 to 6 show nothing. Example: pareb 3 and cadre 2 show child 1; cadre 3 shows
                // nothing.
                if (!bPareBallon) {
                    switch (tailles[0]) {
                        case 2:
                            if (tailles[1]>=tailles[0]) {
                            } else {
                                pa.transform.GetChild(0).gameObject.SetActive(true);
                            }
                            
                        break;
                        case 3:
                        if (tailles[1]>=tailles[0]) {
                            } else {
                                pa.transform.GetChild(1).gameObject.SetActive(true);
                            }
                        break;
                        case 4:
                            pa.transform.GetChild(2).gameObject.SetActive(true);
                        break;
                        case 5:
                            pa.transform.GetChild(3).gameObject.SetActive(true);
                        break;
                        case 6:
                            pa.transform.GetChild(4).gameObject.SetActive(true);
                        break;
                    }
                } else {
                    // With the pare-ballon on, no mask is shown. The post itself is raised to the
                    // pare-ballon height through changeHauteur or changeHauteurVolley, with the
                    // same frame test for heights 2 and 3.
                    switch (tailles[0]) {
                        case 2:
                            if (tailles[1]>=tailles[0]) {
                            } else {
                                if (!bVolley) {
                                    changeHauteur (2);
                                } else {
                                    changeHauteurVolley (2);
                                }
                            }
                        break;
                        case 3:
                        if (tailles[1]>=tailles[0]) {
                            } else {
                                if (!bVolley) {
                                    changeHauteur (3);
                                } else {
                                    changeHauteurVolley (3);
                                }
                            }
                        break;
                        case 4:
                            if (!bVolley) {
                                    changeHauteur (4);
                                } else {
                                    changeHauteurVolley (4);
                                }
                        break;
                        case 5:
                            if (!bVolley) {
                                    changeHauteur (5);
                                } else {
                                    changeHauteurVolley (5);
                                }
                        break;
                        case 6:
                            if (!bVolley) {
                                    changeHauteur (6);
                                } else {
                                    changeHauteurVolley (6);
                                }
                        break;
                    }                }
            }
        }
    }
}
