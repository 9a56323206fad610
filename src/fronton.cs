using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class fronton : MonoBehaviour {
	/// <summary>
	/// Initialised from piste's static sizes when the component is created, and read again at the
	/// start of each majLigne, so values set in the Inspector are overwritten by a rebuild. They
	/// are treated as centimetres, as the comparisons in majLignesTerrain show.
	/// </summary>
	public int longueurTerrain = piste.longueurTerrain;
	public int largeurTerrain = piste.largeurTerrain;

	public Global scriptGlobal;

	/// <summary>
	/// Both are looked up again in Start, which replaces any Inspector value; afficheAlerte shows
	/// the panel and this particular alert.
	/// </summary>
	public CanvasGroup PanneauAlertes;
	public GameObject AlertePoteauJuxtapose;

	private int ligneActu = 2;
	/// <summary>
	/// Usable width in centimetres, after the angle pieces and a 10 cm margin are taken off.
	/// </summary>
	private int largeur;
	/// <summary>
	/// largeur snapped down to a multiple of 50, then reduced by another 50 when needed to keep the
	/// post count valid.
	/// </summary>
	private int largeurArrondie;
	/// <summary>
	/// Number of 25 cm cells along the row; the arrays hold nbCases + 1 slots, and index 0 is never
	/// used.
	/// </summary>
	private int nbCases;
	/// <summary>
	/// Cell of the goal's centre. Posts sit on odd cells and case50 always comes out odd, so the
	/// goal is centred on a post position.
	/// </summary>
	public int case50;

	/// <summary>
	/// Reset by RazLigne; majInfos works with a local variable of the same name instead of this
	/// field.
	/// </summary>
	private int deltaButsBresilien = 0;
	// Axe de la palissade de référence
	public GameObject palissadeRef;
	/// <summary>
	/// The two reference palissades supply the side length (their posObjets) that sets this row's x
	/// offset and the ground sizes. This class also updates their end panels and post raises.
	/// </summary>
	public GameObject palissadeRefBas;

	// Les variables pour chaque objet dans la palissade
	public float posObjets;
	/// <summary>
	/// Set in construireLigne to the goal instance and cleared by RazLigne; majLignesTerrain reads
	/// a marker under it.
	/// </summary>
	public GameObject butFronton; // Gameobject du but

	/// <summary>
	/// majLignesTerrain updates the circle markings on the goal of each fronton, and
	/// manageGrilleButLargeur restarts the post update on frontonGauche's fronton component.
	/// </summary>
	public GameObject frontonGauche;
	public GameObject frontonDroite;
	public GameObject cercleCentreTerrain; // Gameobject du cercle central
	/// <summary>
	/// Children of Terrain0 are addressed by index 0 to 9 in creerTerrain and creerFiletToit. Index
	/// 3 is the roof net and 4 to 9 are nets placed at pare-ballon height, so their order in the
	/// scene must not change.
	/// </summary>
	public GameObject Terrain0; // Gameobject du véritable terrain en dur !
	public majUIcouleurs scriptCouleurs;

	/// <summary>
	/// Parents of the accessory sensor blocks; creerBlocsCapteurs empties and refills all three on
	/// every rebuild.
	/// </summary>
	public GameObject ConteneurCapteursPoubelle;
	public GameObject ConteneurCapteursVelo;
	public GameObject ConteneurCapteursCoffrePalissade;

	// Les tableaux avec data 
	public string[] tabBase = new String[ 10 ]; // La ligne structurelle
	/// <summary>
	/// All five arrays are indexed by 25 cm cell: odd cells are posts, even cells are intervals and
	/// index 0 is unused. tabBase holds the base pattern plus "but", tabConstruction the final
	/// object name per cell, and the three accessory arrays the accessory name placed at a cell.
	/// </summary>
	public string[] tabConstruction = new String[ 10 ]; // Les objets dans la ligne syructurelle
	public string[] tabAccessoiresPoubelle = new String[ 10 ]; // Les accessoires poubelle dans la ligne syructurelle
	public string[] tabAccessoiresVelo = new String[ 10 ]; // Les accessoires velo dans la ligne syructurelle
	public string[] tabAccessoiresCoffre = new String[ 10 ]; // Les accessoires coffre dans la ligne syructurelle

	/// <summary>
	/// First and last panel instances of the row, set in construireLigne. How the last one is
	/// chosen depends on the angle type.
	/// </summary>
	public grille premiereGrille;
	public grille derniereGrille;

	// Defines a list in which you will store the instantiated poteaux
	public List<poteau> listePoteaux = new List<poteau>();

	// filet volley
	public GameObject FiletVolley;


	/// <summary>
	/// Decides which posts are doubled and which take a pare-ballon in majRehaussePoteauxFronton;
	/// it is created in Awake so it exists before any coroutine runs.
	/// </summary>
	private DoubleurPoteauxFronton _doubleurFronton;

	/// <summary>
	/// The panels and posts on either side of the goal, copied from construireLigne's locals so
	/// that changeHauteurGrilles can test their widths later.
	/// </summary>
	private grille _grilleNearBut0;
	private grille _grilleNearBut1;
	private poteau _poteauNearBut0;
	private poteau _poteauNearBut1;

	
	void Awake() {
		_doubleurFronton = new DoubleurPoteauxFronton();
	}

	void Start () {
		// The object's name decides the side; creerBlocsCapteurs uses the same name test to mirror
		// its PMR checks.
		if ( name.Contains( "Droite" ) ) {
			ligneActu = 3;
		}
		PanneauAlertes = GameObject.Find( "PanelAlertes" ).GetComponent<CanvasGroup>();
		// The alert is taken as child 21 by position, so the panel's child order must stay fixed.
		AlertePoteauJuxtapose = GameObject.Find( "PanelAlertes" ).transform.GetChild( 21 ).gameObject;
	}

	private void afficheAlerte() {
		// An opaque, interactable, raycast-blocking CanvasGroup shows the panel and lets it take
		// clicks; the specific alert child is then enabled.
		PanneauAlertes.alpha = 1;
		PanneauAlertes.interactable = true;
		PanneauAlertes.blocksRaycasts = true;
		AlertePoteauJuxtapose.SetActive( true );
	}

	public int getLigneActu() {
        return ligneActu;
    }

	/// <summary>
	/// Entry point for a rebuild. It computes the cell count and the goal cell, then creerTableaux
	/// drives everything down to instantiation.
	/// </summary>
	public void majLigne() {
		// Everything from the previous build is removed first, and creerTableaux then resizes the
		// arrays from scratch.
		RazLigne();

		// MAJ du terrain avec les dimensions si terrain insufisant pour la piste
		longueurTerrain = piste.longueurTerrain;
		// Read again from piste because the track may have changed the court size since the last
		// build.
		largeurTerrain = piste.largeurTerrain;
		largeur = largeurTerrain;
		
		// Prise en compte de la tronconneuse d'angles :
		if ( Global.angleType > 0 ) {
			// Each angle piece's size in Global.tailleObjets (centimetres) beyond one metre is
			// taken off both ends. Example: a 110 cm piece removes 2 × 10 = 20 cm.
			string nomGrilleAngle = Global.angleType == 1 ? "grilleAngleRond" : "grilleAngleDroit";
			int iL = int.Parse( Global.tailleObjets[ nomGrilleAngle ].ToString() );
			largeur -= 2 * (iL-100);
		}
		// Pour ne pas escalader le bord du terrain
		largeur -= 10;
		// On arrondit intelligemment...
		if ( ( largeur / 100.0f - Mathf.Floor( largeur / 100.0f ) ) < 0.5f ) {
			// Whole metres are kept when the fraction is under half a metre, otherwise the half
			// metre below. Example: a 1840 cm court gives 1830 and then 1800; a 1800 cm court
			// gives 1790 and then 1750.
			largeurArrondie = Mathf.FloorToInt( Mathf.Floor( largeur / 100.0f ) * 100.0f);
		} else {
			largeurArrondie = Mathf.FloorToInt( ( Mathf.Floor( largeur / 100.0f ) + 0.5f ) * 100.0f);
		}
		// Four cells per metre plus one for the closing post. Example: 1800 cm gives 73 cells,
		// with posts on the odd cells 1 to 73.
		nbCases = largeurArrondie * 4 / 100 + 1;
		// Il faut un nombre de pied impair pour un fronton
		if ( Mathf.Floor( nbCases / 2.0f ) % 2 != 0 ) {
			// Half the cell count must be even, so the count ends as 4k + 1. Example: 1750 cm
			// gives 71 cells; half of that is 35, which is odd, so the row becomes 69 cells and
			// 1700 cm. This makes caseMilieu odd.
			nbCases -= 2;
			largeurArrondie -= 50;
		}
		// On trouve la case à 50 cm du filet pour le but, en ligne sur tous les frontons
		int caseMilieu = (nbCases + 1) / 2;
		// Il se trouve sur un poteau ou une intervalle
		if ( caseMilieu % 2 == 0 ) {
			case50 = caseMilieu - 1;
			// sur une intervalle
		} else if ( caseMilieu - Mathf.Ceil( caseMilieu ) == 0 ) {
			// Example: 73 cells give caseMilieu (73 + 1) / 2 = 37, which is odd, so case50 is 37.
			case50 = caseMilieu;
			// sur un poteau
		} else {
			case50 = caseMilieu - 2;
		}
		// Cette ligne créer les tableaux correspondant et rempli les valeurs des objets
		creerTableaux();
	}

	/// <summary>
	/// Returns the row to an empty state. It is also called in the middle of a build to abandon a
	/// layout that cannot be built (posts two cells apart, or a row that is too long).
	/// </summary>
	private void RazLigne() {
		deltaButsBresilien = 0;
		// RemoveAll childeren
		foreach ( Transform child in gameObject.transform ) {
			// Destroy only takes effect at the end of the frame, so old children still exist while
			// the new row is being built. The coroutines started later wait one frame before they
			// scan children.
			Destroy( child.gameObject );
		}

		// RemoveAll childeren
		foreach ( Transform child in gameObject.transform ) {
			Destroy( child.gameObject );
		}

		// Clearing sets every slot to null. Array.Resize in creerTableaux keeps those nulls, so
		// empty cells read as null everywhere.
		Array.Clear( tabBase, 0, tabBase.Length );
		Array.Clear( tabConstruction, 0, tabConstruction.Length );
		Array.Clear( tabAccessoiresPoubelle, 0, tabAccessoiresPoubelle.Length );
		Array.Clear( tabAccessoiresVelo, 0, tabAccessoiresVelo.Length );
		Array.Clear( tabAccessoiresCoffre, 0, tabAccessoiresCoffre.Length );

		butFronton = null;

		// Attention aux plantages
		gameObject.transform.position = new Vector3(0, 0, 0);
		// The position goes back to the origin because instances are created at world positions
		// around it; the row's final offset is applied at the end of construireLigne.
		gameObject.transform.Rotate( new Vector3(0, 0, 0) );
	}

	private void creerTableaux() {
		// On créait les tableaux de data
		Array.Resize( ref this.tabBase, nbCases + 1 );
		// Size nbCases + 1 so that cells can be addressed directly as 1 to nbCases.
		Array.Resize( ref this.tabConstruction, nbCases + 1 );
		Array.Resize( ref this.tabAccessoiresPoubelle, nbCases + 1 );
		Array.Resize( ref this.tabAccessoiresVelo, nbCases + 1 );
		Array.Resize( ref this.tabAccessoiresCoffre, nbCases + 1 );
		
		// Starting at 1 leaves index 0 null; odd cells become posts and even cells intervals.
		for ( int i = 1; i < tabBase.Length; i++ ) {
			if ( i % 2 == 0 ) {
				tabBase[ i ] = "intervalle";
			} else {
				tabBase[ i ] = "poteau1";
			}
		}
		// Order matters: the goal is written first, then the angle pieces. CreerGrille then leaves
		// alone any gap whose cell next to the arrival post is already named.
		setButs();
		setCasesAngles();
	}

	private void setButs() {
		tabBase[case50] = "but";
		tabConstruction[case50] = tabBase[case50];

		setCasesButs();
	}

	private void setCasesButs() {
		// The goal spans 11 cells, from case50 - 5 to case50 + 5, and its two posts sit 12 cells
		// apart. Example: case50 37 gives goal cells 32 to 42 and poteauBut on 31 and 43, both
		// odd.
		int thisCaseDebutBut = case50-5;
		int thisCaseFinBut = case50+6;
		for ( int i = thisCaseDebutBut; i < thisCaseFinBut; i++ ) {
			tabConstruction[i] = tabBase[case50];
		}

		tabConstruction[thisCaseDebutBut-1] = "poteauBut";
		tabConstruction[thisCaseFinBut] = "poteauBut";
	}

	private void setCasesAngles() {
		// Values above 3 are reset to 0 in Global itself, so every later reader of angleType sees
		// the change.
		if ( Global.angleType > 3 ) {
			Global.angleType = 0;
		}
		// Type 0 puts plain posts on the first and last cells and clears leftover angle names near
		// both ends. Types 1 and 2 fill cells 1 to 4 and the last four cells with the angle piece
		// and move the end posts to cells 5 and Length - 5. Any other value leaves the ends
		// unchanged.
		switch( Global.angleType ) {
			case 0:
				tabConstruction[1] = "poteau1";
				for ( int i = 2; i < 6; i++ ) {
					if ( tabConstruction[i] != null && tabConstruction[i].Contains( "Angle" ) ) {
						tabConstruction[i] = null;
					}
				}
				tabConstruction[tabConstruction.Length -1] = "poteau1";
				for ( int i = tabConstruction.Length - 5; i < tabConstruction.Length - 2; i++ ) {
					if ( tabConstruction[i] != null && tabConstruction[i].Contains( "Angle" ) ) {
						tabConstruction[i] = null;
					}
				}
				break;
			case 1:
				string nomGrilleAngle = "grilleAngleRond";
				for ( int i = 1; i < 5; i++ ) {
					tabConstruction[i] = nomGrilleAngle;
				}
				tabConstruction[5] = "poteau1";
				for ( int i = tabConstruction.Length - 4; i < tabConstruction.Length; i++ ) {
					tabConstruction[i] = nomGrilleAngle;
				}
				tabConstruction[tabConstruction.Length - 5] = "poteau1";
				break;
			case 2:
				for ( int i = 1; i < 5; i++ ) {
					tabConstruction[i] = "grilleAngleDroit";
				}
				tabConstruction[5] = "poteau1";
				for ( int i = tabConstruction.Length - 4; i < tabConstruction.Length; i++ ) {
					tabConstruction[i] = "grilleAngleDroit";
				}
				tabConstruction[tabConstruction.Length - 5] = "poteau1";
				break;
		}
		remplirIntervalles();
	}

	/// <summary>
	/// Two copies of the same ascending list of post cells are used. The left copy is reversed so
	/// filling runs from the goal down to the first cell; the right copy runs from the goal up to
	/// the last cell.
	/// </summary>
	private void remplirIntervalles() {
		ArrayList tabPoteauxInterG = new ArrayList();
		ArrayList tabPoteauxInterD = new ArrayList();

		int[] tabPoteauxButs = new int[] { 0, 0 };
		int c = 0;
		// On parcourt les objets pour repérer les emplacement des poteaux
		for ( int i = 1; i < tabConstruction.Length; i++ ) {
			// tabPoteauxButs stores the positions of the two goal posts within the list, not their
			// cells. Example: posts 1, 31, 43 and 73 give positions 1 and 2.
			if ( tabConstruction[i] == "poteau1" || tabConstruction[i] == "poteauBut" ) {
				tabPoteauxInterG.Add( i );
				tabPoteauxInterD.Add( i );
				if ( tabConstruction[i] == "poteauBut" ) {
					tabPoteauxButs[c] = tabPoteauxInterG.Count - 1;
					c++;
				}
			}
		}

		// on remplit de grilles en fonction des positions de poteaux
		if ( tabPoteauxButs[0] != 0 ) {
			// A zero position means no goal post was found, or it was first in the list, and the
			// build then stops before any instance is created. Example: the reversed list 73, 43,
			// 31, 1 puts cell 31 at position 2, so filling starts from there.
			tabPoteauxInterG.Reverse();
			int iPoteauG = tabPoteauxInterG.IndexOf( tabPoteauxInterD[tabPoteauxButs[0]] );
			remplirFronton( tabPoteauxInterG, iPoteauG, 0 );
		} else {
			return;
		}

		// construireLigne creates the instances only after both halves have been filled.
		if ( tabPoteauxButs[1] != 0 ) {
			remplirFronton( tabPoteauxInterD, tabPoteauxButs[1], 1 );
		} else {
			return;
		}
		
		// Les tableaux sont remplis on peut construire le fronton
		construireLigne();
	}

	private void remplirFronton( ArrayList tabPoteauxInter, int indicePoteau, int poteauButRef ) {
		// The loop bound is read again on each pass, so posts that CreerGrille inserts after the
		// current entry extend the walk until the last gap is filled.
		if ( poteauButRef == 0 ) {
			for ( int i = indicePoteau; i < tabPoteauxInter.Count-1; i++ ) {
				CreerGrille( tabPoteauxInter, i, 0 );
			}
		} else {
			for ( int i = indicePoteau; i < tabPoteauxInter.Count-1; i++ ) {
				CreerGrille( tabPoteauxInter, i, 1 );
			}
		}
	}

	/// <summary>
	/// Fills one gap between two consecutive posts of the list. With sens 0 the list is descending,
	/// so the arrival post is the higher cell and panels are written downward from it. With sens 1
	/// the list ascends and panels are written upward from the departure post. A gap too long for
	/// one panel gets a new post in both the list and the table, and the next pass fills the rest.
	/// </summary>
	private void CreerGrille( ArrayList tabPoteauxInter, int indiceTableau, int sens ) {
		int indicePoteauDepart;
		int indicePoteauArrivee;
		int caseAvantArrivee;
		if ( sens == 0 ) {
			indicePoteauArrivee = (int)tabPoteauxInter[indiceTableau];
			indicePoteauDepart = (int)tabPoteauxInter[indiceTableau+1];
            caseAvantArrivee = indicePoteauArrivee - 1;
        } else {
			indicePoteauDepart = (int)tabPoteauxInter[indiceTableau];
			indicePoteauArrivee = (int)tabPoteauxInter[indiceTableau+1];
			caseAvantArrivee = indicePoteauArrivee - 1;
		}
		// A gap whose cell next to the arrival post already holds a name, such as an angle piece
		// or the goal, is left alone.
		if ( tabConstruction[caseAvantArrivee] == null || tabConstruction[caseAvantArrivee] == "" ) {
			int d = indicePoteauArrivee - indicePoteauDepart;
			// d is the gap in cells, four per metre. A gap of 4 takes a 3-cell grille1m, 6 a
			// 5-cell grille1m55 and 8 a 7-cell grille2m; longer gaps get one panel plus an
			// inserted post.
			switch ( d ) {
				case 0:
					break;
				case 2:
					// Alors juxtaposé !
					RazLigne();
					// A gap of two cells cannot take a panel, so the whole row is cleared.
					break;
				case 4 :
					if ( sens == 1 ) {
						for ( int x = indicePoteauDepart + 1; x < indicePoteauDepart + 4; x++ ) {
							tabConstruction[x] = "grille1m";
						}
					} else {
						for ( int x = indicePoteauArrivee - 1; x > indicePoteauArrivee - 4; x-- ) {
							tabConstruction[x] = "grille1m";
						}
					}
					break;
				// A gap of 10 gets a grille1m55 plus a new post 6 cells further on; the remaining
				// 4 cells take a grille1m on the next pass.
				case 6 :
				case 10 :
					if ( indicePoteauArrivee - indicePoteauDepart > 6 ) {
						if ( sens == 1 ) {
							// An inserted post keeps the poteauBut name if it lands on a goal
							// post.
							tabPoteauxInter.Insert( indiceTableau+1, (indicePoteauDepart + 6) );
							if ( tabConstruction[(indicePoteauDepart+6)] != "poteauBut" )
								tabConstruction[(indicePoteauDepart+6)] = "poteau1";
						} else {
							tabPoteauxInter.Insert( indiceTableau+1, (indicePoteauArrivee - 6) );
							if ( tabConstruction[(indicePoteauArrivee-6)] != "poteauBut" )
								tabConstruction[(indicePoteauArrivee-6)] = "poteau1";
						}
						
					}
					if ( sens == 1 ) {
						for ( int x = indicePoteauDepart + 1; x < indicePoteauDepart + 6; x++ ) {
							tabConstruction[x] = "grille1m55";
						}
					} else {
						for ( int x = indicePoteauArrivee - 1; x > indicePoteauArrivee - 6; x-- ) {
							tabConstruction[x] = "grille1m55";
						}
					}
					break;
				case 8:
				case 12:
				case 14:
				case 16:
					// Gaps of 12, 14 and 16 start with a grille2m and a post 8 cells further on,
					// leaving 4, 6 or 8 cells for the next pass.
					if ( indicePoteauArrivee - indicePoteauDepart > 8 ) {
						if ( sens == 1 ) {
							tabPoteauxInter.Insert( indiceTableau+1, (indicePoteauDepart + 8) );
							if ( tabConstruction[(indicePoteauDepart+8)] != "poteauBut" )
								tabConstruction[(indicePoteauDepart+8)] = "poteau1";
						} else {
							tabPoteauxInter.Insert( indiceTableau+1, (indicePoteauArrivee - 8) );
							if ( tabConstruction[(indicePoteauArrivee-8)] != "poteauBut" )
								tabConstruction[(indicePoteauArrivee-8)] = "poteau1";
						}
					}
					if ( sens == 1 ) {
						for ( int x = indicePoteauDepart + 1; x < indicePoteauDepart + 8; x++ ) {
							tabConstruction[x] = "grille2m";
						}
					} else {
						for ( int x = indicePoteauArrivee - 1; x > indicePoteauArrivee - 8; x-- ) {
							tabConstruction[x] = "grille2m";
						}
					}
					break;
				// Longer gaps take a grille2m and a post 8 cells further on, repeating until one
				// of the cases above applies. Example: from goal post 31 down to 1 (d = 30), posts
				// are inserted at 23, 15 and 7. That gives three grille2m panels and a grille1m55
				// on cells 2 to 6.
				default :
					if ( sens == 1 ) {
						tabPoteauxInter.Insert( indiceTableau+1, (indicePoteauDepart + 8) );
						if ( tabConstruction[(indicePoteauDepart+8)] != "poteauBut" )
							tabConstruction[(indicePoteauDepart+8)] = "poteau1";
					} else {
						tabPoteauxInter.Insert( indiceTableau+1, (indicePoteauArrivee - 8) );
						if ( tabConstruction[(indicePoteauArrivee-8)] != "poteauBut" )
							tabConstruction[(indicePoteauArrivee-8)] = "poteau1";
					}
					if ( sens == 1 ) {
						for ( int x = indicePoteauDepart + 1; x < indicePoteauDepart + 8; x++ ) {
							tabConstruction[x] = "grille2m";
						}
					} else {
						for ( int x = indicePoteauArrivee - 1; x > indicePoteauArrivee - 8; x-- ) {
							tabConstruction[x] = "grille2m";
						}
					}
					break;
			}
		}
	}

	/// <summary>
	/// Turns tabConstruction into scene objects in one pass over the cells. It tracks the previous
	/// post and panel to mark the pieces on each side of the goal, then positions the row and
	/// starts the follow-up steps.
	/// </summary>
	private void construireLigne() {
		listePoteaux = new List<poteau>();
		// compar holds the name of the previous cell. A run of cells with the same name becomes
		// one instance, so a 7-cell grille2m or the 11-cell goal is created only once.
		string compar = "";
		poteau poPrecNT = null;
		grille grPrecNT = null;
		grille grilleNearBut0 = null;
		grille grilleNearBut1 = null;
		poteau poteauNearBut0 = null;
		poteau poteauNearBut1 = null;
		// posObjets adds up, in metres, the length of every panel and goal placed; posts add
		// nothing. It is the z cursor for the next instance and, at the end, the row's length.
		posObjets = 0;
		float fDecalageV = palissadeRef.GetComponent<palissade>().posObjets;
		// Half the reference palissade's length is the x offset that puts this row at one end of
		// it.
		float fDecalagePrec = fDecalageV / 2;

		bool premiereDone = false;
		bool derniereDone = false;
		grille derGrille = null;
		// Cells 1 and Length - 1 are skipped, and cells named with "Angle" go to the else branch
		// below. Each name that differs from the previous cell loads Resources "objets/<name>" at
		// z = -posObjets, so instances run toward -z; tailleObjets gives its length in
		// centimetres.
		for ( int i = 2; i < tabConstruction.Length-1; i++ ) {
			// On controle si les objets sont des angles bétons, qui sont déja construits
			if ( !tabConstruction[i].Contains( "Angle" ) ) {
				// Pour chaque objet dans la palissade on veut instantier l'objet au bonne endroit L
				// On verifie que l'objet n'est pas déli  à de l'objet précédent
				if ( compar != tabConstruction[i] ) {
					// if on entre dans la boucle cela signifie que l'objet est nouveau, et non délité
					// on met à jours compar
					compar = tabConstruction[i];
					// On recupere la taille en entier pour recaler les objets suivant sur les postes précédents
					float fAgrandissement = (int.Parse( Global.tailleObjets[ tabConstruction[i] ].ToString() )*0.01f);
					// Allez on instancie l'objet !
					GameObject clone = (GameObject)Instantiate(Resources.Load("objets/" + tabConstruction[i]), new Vector3(0, 0, -posObjets) , Quaternion.Euler(-90, -90, 0));
					// Setting parent keeps the world position, so the instance stays at -posObjets
					// along z from the origin set by RazLigne.
					clone.transform.parent = gameObject.transform;

					// Contains("but") matches only the goal here, because posts are spelled
					// poteauBut with a capital B.
					if ( tabConstruction[i].Contains( "but" ) ) {
						butFronton = clone;
						clone.GetComponentInChildren<but>().majPareFilet();
					} else {
						Global.ChangeLayers( clone, "Frontons" );
						if( tabConstruction[i].Contains( "grille" ) ) {
							// Each panel records the first cell of its run as indice;
							// getGrilleFromCapteurIndex relies on this to find the panel that
							// covers a given cell.
							grille _grille = clone.GetComponentInChildren<grille>();
							_grille.indice = i;
							_grille.palissadeFronton = ligneActu;

							_grille.majPareFilet();

							derGrille = _grille;
							if ( !premiereDone ) {
								premiereGrille = _grille;
								premiereDone = true;
							}
							// derniereDone becomes true only at a post on cell Length - 3 when
							// there are no angle pieces; any panel after it then overwrites
							// derniereGrille.
							if ( derniereDone ) {
								derniereGrille = _grille;
							}
							if ( Global.typeGrille != 0 ) {
								_grille.changeMesh( -1 );
							} else {
								_grille.lancerChangeMateriau( 0 );
							}
							// La grille suit un but
							if ( _grille && poPrecNT && poPrecNT.bBut ) {
								// A panel that directly follows a goal post is marked as near the
								// goal and kept as the goal's far-side panel.
								_grille.bNearButs = true;
								grilleNearBut1 = _grille;
							}
							grPrecNT = _grille;
						}
					}
					if ( ligneActu == 2 ) {
						if ( tabConstruction[i].Contains( "but" ) ) {
							clone.transform.GetChild(0).transform.Rotate( new Vector3(0, 180, 0) );
						}
						if ( tabConstruction[i].Contains( "but" ) ) {
							clone.GetComponent<but>().cameraBut.initialAngleX = 250;
						}
					}
					// Only panels and goals advance posObjets. If the running length exceeds the
					// rounded width plus 50 cm, the row is wiped and the build stops. Example:
					// largeurArrondie 1800 allows up to 18.5 m.
					if ( !tabConstruction[i].Contains( "poteau" ) ) {
						posObjets += fAgrandissement;
						if ( posObjets > ( largeurArrondie + 50 ) / 100f ) {
							RazLigne();
							return;
						}
					} else {
						
						poteau _poteau = clone.GetComponentInChildren<poteau>();
						
						listePoteaux.Add( _poteau );

						// On verfie que le poteau est à coté d'un but
						if ( tabConstruction[i].Contains( "But" ) ) {
							// On reaching a goal post, the previous post (unless it is itself a
							// goal post) and the panel before it are marked as near the goal and
							// linked; they become the near-side pair.
							if ( poPrecNT != null ) {
								if ( ! poPrecNT.bBut ) {
									poPrecNT.bNearButs = true;
									poteauNearBut0 = poPrecNT;
									if ( grPrecNT ) {

										grPrecNT.bNearButs = true;
										
										if ( poPrecNT && poPrecNT.bNearButs ) {
											poPrecNT.grilleNearBut = grPrecNT;
											grilleNearBut0 = grPrecNT;
										}

									}
								}
							}

							// Goal posts go back to the Default layer, while the other pieces are
							// moved to Frontons.
							Global.ChangeLayers( clone, "Default" );

							_poteau.bPareBallon = true;
							_poteau.indice = i;
							_poteau.palissadeFronton = ligneActu;
							_poteau.paliFrontonObjet = gameObject;
							_poteau.bPareBallon = true;

							// For goal posts, any stored pare-ballon default below 4 gives height
							// 3; otherwise this line's stored default is used.
							if ( ligneActu == 2 ) {
								if ( Global.hauteurPareBallonDefaut2 < 4 ) {
									_poteau.changeHauteur(3);
								} else {
									_poteau.changeHauteur(Global.hauteurPareBallonDefaut2);
								}
								clone.transform.localRotation = Quaternion.Euler(-90, 90, 0);
							} else {
								if ( Global.hauteurPareBallonDefaut3 < 4 ) {
									_poteau.changeHauteur(3);
								} else {
									_poteau.changeHauteur(Global.hauteurPareBallonDefaut3);
								}
							}
						}
						if ( tabConstruction[i].Contains( "poteau1" ) ) {
							_poteau.indice = i;
							_poteau.palissadeFronton = ligneActu;
							// With angle pieces, the plain post on cell 5 is tagged -1 and the one
							// on cell Length - 5 is tagged +1 as iDernierPremier.
							if ( i == 1 || ( Global.angleType > 0 && i == 5 ) ) {
								_poteau.iDernierPremier = -1;
							} else if ( i == tabBase.Length-1 || ( Global.angleType > 0 && i == tabBase.Length-5 ) ) {
								_poteau.iDernierPremier = 1;
							}

							// With angle pieces, the last panel is taken when the closing post at
							// Length - 5 is reached.
							if ( Global.angleType == 0 && i == tabBase.Length-3 ) {
								derniereDone = true;
							} else if ( Global.angleType > 0 && i == tabBase.Length-5 ) {
								derniereGrille = grPrecNT;
							}
							
							// The first plain post after a goal post is marked as near the goal
							// and linked to the panel between them.
							if ( poPrecNT != null ) {
								if ( poPrecNT.bBut ) {
									_poteau.bNearButs = true;
									_poteau.grilleNearBut = grPrecNT;
									poteauNearBut1 = _poteau;
								}
							}
							if ( ligneActu == 2 )
								clone.transform.Rotate( 0, 0, 180 );

							if ( ligneActu > 1 && Global.bNouveauProjet )
								clone.GetComponent<poteau>().bCreationProjet = true;
						}
						// Only posts become poPrecNT, so it is always the last post created.
						poPrecNT = _poteau; //objet précédent
					}
				}
			} else {
				if ( Global.angleType > 0 && !Global.bAnglesDansPalissade ) {
					if ( ligneActu == 2 ) {
						palissadeRef.GetComponent<palissade>().premiereGrille.majPareFilet();
						palissadeRefBas.GetComponent<palissade>().premiereGrille.majPareFilet();
					} else {
						palissadeRef.GetComponent<palissade>().derniereGrille.majPareFilet();
						palissadeRefBas.GetComponent<palissade>().derniereGrille.majPareFilet();
					}
				}
			}
			
		}
		// Without angle pieces, derniereGrille is simply the last panel created.
		if ( Global.angleType == 0 ) {
			derniereGrille = derGrille;
		}
		// Level-1 panels are initialised only once all instances exist.
		foreach( grille _grille in gameObject.GetComponentsInChildren<grille>() ) {
			if ( _grille.niveau == 1 ) {
				_grille.initGrille( true, 0 );
			}
		}
		if ( ligneActu == 2 ) {
			fDecalagePrec = -fDecalagePrec;
		}
		gameObject.transform.position = new Vector3(fDecalagePrec, 0, posObjets/2);

		if ( ligneActu == 2 ) {
			palissadeRef.GetComponent<palissade>().deplacePalissade();
			palissadeRefBas.GetComponent<palissade>().deplacePalissade();
			creerTerrain();
			majInfos();
			FiletVolley.SetActive( Global.bVolley );
			// Length is in meter
			float zScaleFiletVolley = FiletVolley.transform.parent.localScale.z;
			// The texture repeats 10 times per unit of the parent's z scale, keeping the mesh
			// pattern the same density as the net is stretched.
			FiletVolley.GetComponent<MeshRenderer>().material.SetTextureScale("_MainTex", new Vector2(zScaleFiletVolley * 10, 1));
			Global.bNouveauProjet = false;
		}

		// Kept in fields for changeHauteurGrilles. The coroutine below receives the same values
		// and runs one frame later, once destroyed objects are gone.
		_grilleNearBut0 = grilleNearBut0;
		_grilleNearBut1 = grilleNearBut1;
		_poteauNearBut0 = poteauNearBut0;
		_poteauNearBut1 = poteauNearBut1;

		StartCoroutine( manageGrilleButLargeur( _grilleNearBut0, _grilleNearBut1, _poteauNearBut0, _poteauNearBut1 ) );

		// Créer les bloc capteurs accessoires
		creerBlocsCapteurs( fDecalagePrec );
	}

	public void majInfos() {
		// Skipped while the UI is being reloaded. Widths are in metres for display and in
		// centimetres for piste.
		if ( !Global.bRechargeUI ) {
			float deltaAngles = 0;
			// Angle pieces count twice. Example: 110 cm pieces add 2.2 m.
			if ( Global.angleType == 1 ) {
				deltaAngles = 2*(int.Parse( Global.tailleObjets[ "grilleAngleRond" ].ToString() )/100f);
			} else if ( Global.angleType == 2 ) {
				deltaAngles = 2*(int.Parse( Global.tailleObjets[ "grilleAngleDroit" ].ToString() )/100f);
			}
			// Brazilian goal depth in centimetres: the deeper of the two ends, looked up in
			// profondeurObjets by goal width. Widths 100 and 200 have their own entries; any other
			// width uses the 1m1 entry.
			int deltaButsBresilien = 0; // in cm
			if ( Global.bButBresilienDroite ) {
				if ( Global.largeurButBresilienDroite == 100 ) {
					deltaButsBresilien = int.Parse( Global.profondeurObjets[ "butBresilien1m" ].ToString() );
				} else if ( Global.largeurButBresilienDroite == 200 ) {
					deltaButsBresilien = int.Parse( Global.profondeurObjets[ "butBresilien2m" ].ToString() );
				} else {
					deltaButsBresilien = int.Parse( Global.profondeurObjets[ "butBresilien1m1" ].ToString() );
				}
			}
			if ( Global.bButBresilienGauche ) {
				if ( Global.largeurButBresilienGauche == 100 ) {
					deltaButsBresilien = Mathf.Max( deltaButsBresilien, int.Parse( Global.profondeurObjets[ "butBresilien1m" ].ToString() ) );
				} else if ( Global.largeurButBresilienGauche == 200 ) {
					deltaButsBresilien = Mathf.Max( deltaButsBresilien, int.Parse( Global.profondeurObjets[ "butBresilien2m" ].ToString() ) );
				} else {
					deltaButsBresilien = Mathf.Max( deltaButsBresilien, int.Parse( Global.profondeurObjets[ "butBresilien1m1" ].ToString() ) );
				}
			}
			// Each side's overhang is the larger of the accessory overhang and the goal depth.
			int depassementAccessoire = Mathf.Max( Global.accessoireDepassePisteHaut, deltaButsBresilien );
			int depassementAccessoire0 = Mathf.Max( Global.accessoireDepassePisteBas, deltaButsBresilien );
			// fLargeurPF is the full width in metres, including angles and whatever sticks out at
			// top and bottom. Example: posObjets 9, 1.1 m angles and 40 cm overhang each side
			// gives 9 + 2.2 + 0.8 = 12 m. fLargeurTerrain leaves out the overhang.
			float fLargeurPF = posObjets + deltaAngles + ( depassementAccessoire + depassementAccessoire0 ) / 100f;
			float fLargeurTerrain = posObjets + deltaAngles;
			// iL is the court width in centimetres, including the goal depth at both ends.
			// Example: posObjets 18 and 2.2 m of angles give 2020, and two 60 cm deep goals bring
			// it to 2140.
			int iL = Mathf.RoundToInt((posObjets + deltaAngles)*100);
			iL += deltaButsBresilien*2;
			

			
			// Modifier valeurs dans l'outil
			GameObject go_ValueLargeur = GameObject.Find("ValueLargeur");
			go_ValueLargeur.GetComponent<Text>().text = fLargeurTerrain.ToString() + " m";
			GameObject go_CartoucheLargeurTerrain = GameObject.Find("CartoucheLargeurTerrain");
			go_CartoucheLargeurTerrain.GetComponent<Text>().text = "- " + fLargeurTerrain.ToString() + " m";

			//Modifier valeurs dans la piste
			piste _piste = FindObjectOfType(typeof(piste)) as piste;
			
			// Modifier valeurs dans l'outil
			if ( _piste.PFLibre ) {
				// Largeur de piste calculée
				if ( _piste.nbCouloirs > 0 ) {
					// With lanes, two safety margins outside and two inside the track are added,
					// plus two runs of lanes. Example: 12 m + 2 × 1 m + 2 × 0.5 m + 2 × 4 × 1.22 m
					// = 24.76 m.
					fLargeurPF = fLargeurPF + _piste.securiteAutourPiste*2f/100f + _piste.securiteInterieurPiste*2f/100f;
					fLargeurPF += 2 * _piste.nbCouloirs * _piste.largeurCouloirs / 100f;
					
				} else {
					fLargeurPF += _piste.securiteAutourPiste*2f/100f;
				}
				// A free track takes the computed width, shows it and passes it to piste through
				// changerLargeurTerrain in centimetres.
				GameObject go_LargeurInutilisee = GameObject.Find("inputlLargeurPF");
				go_LargeurInutilisee.GetComponent<InputField>().text = fLargeurPF.ToString();
				GameObject go_ValueLargeurPF = GameObject.Find("ValueLargeurPF");
				if (go_ValueLargeurPF != null) // si on passe dans le if, c'est qu'on est sur l'outil sans piste :
					go_ValueLargeurPF.GetComponent<Text>().text = fLargeurPF.ToString() + " m";
				GameObject go_CartoucheLargeurPF = GameObject.Find("CartoucheLargeurPF");
				if (go_CartoucheLargeurPF != null) // si on passe dans le if, c'est qu'on est sur l'outil sans piste :
					go_CartoucheLargeurPF.GetComponent<Text>().text = "- " + fLargeurPF.ToString() + " m";
				
				_piste.changerLargeurTerrain( Mathf.RoundToInt(fLargeurPF * 100), iL );
				
			} else { // La piste a des valeurs fixées, soit elle et trop large, et je dois au moins récupérer le but utilisé

				// A fixed track keeps the width already typed into inputlLargeurPF for display;
				// only the real court width iL is handed to piste.
				string sLargeurPF = GameObject.Find( "inputlLargeurPF" ).GetComponent<InputField>().text;
				GameObject go_ValueLargeurPF = GameObject.Find("ValueLargeurPF");
				if (go_ValueLargeurPF != null) // si on passe dans le if, c'est qu'on est sur l'outil sans piste :
					go_ValueLargeurPF.GetComponent<Text>().text = sLargeurPF + " m";
				
				GameObject go_CartoucheLargeurPF = GameObject.Find("CartoucheLargeurPF");
				if (go_CartoucheLargeurPF != null) // si on passe dans le if, c'est qu'on est sur l'outil sans piste :
					go_CartoucheLargeurPF.GetComponent<Text>().text = "- " + sLargeurPF + " m";
				
				_piste = FindObjectOfType(typeof(piste)) as piste;
				_piste.largeurTerrainVraie = iL;
			}
		}
	}

	// Trouver index d'une chaine dans un list (tableau)
	int IndexOfString( string[] arr, string value, bool sens )
	{
		// Skips index 0. It searches forward when sens is false and backward when it is true, and
		// returns -1 when nothing matches.
		if( ! sens ) 
		{
			for( int j = 1; j < arr.Length; ++j )
			{
				if( arr[ j ] == value )
				{
					return j;
				}
			}
		} else {
			for( int j = arr.Length-1; j > 0; --j )
			{
				if( arr[ j ] == value )
				{
					return j;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Also starts at index 1, so a value found only at position 0 returns -1.
	/// </summary>
	int IndexOfInt( ArrayList arr, int value ) {
		for( int j = 1; j < arr.Count; ++j )
		{
			if( (int)arr[ j ] == value )
			{
				return j;
			}
		}
		return -1;
	}

	// Met à jour le pare-ballon du poteau d'angle de la palissade côté fronton
	private void majPoteauAngleFronton( palissade pali, bool bPremiere ) {
		// Cell 5 is checked for the first end and Length - 5 of the palissade's tabBase for the
		// last. The first post there that is neither a volleyball post nor a goal post gets its
		// pare-ballon switched on.
		if ( pali == null ) {
			return;
		}
		int indiceAngle = bPremiere ? 5 : pali.tabBase.Length - 5;
		foreach ( poteau _poteau in pali.listePoteaux ) {
			if ( _poteau != null && _poteau.indice == indiceAngle && !_poteau.bVolley && !_poteau.bBut ) {
				_poteau.switchPareBallon( true );
				return;
			}
		}
	}

	// METHOD RAFFICHAGE FRONTON
	// Methode à l'appel des slides de hauteur
	// tout parcourir et modifier les grille non perso de même niveau que grillePerso
	// Modifier accordement les différent niveaux.
	public void changeHauteurGrilles( int iHauteur ) {
		// On teste s'il faut convertir en angles droits pour la piste
		if ( Global.angleType != 0 && _grilleNearBut0 != null && _grilleNearBut1 != null && (_grilleNearBut0.largeurGrille < 2 || _grilleNearBut1.largeurGrille < 2) && (Global.bPlatine || iHauteur > 2) ) {
			// With angle pieces, a goal-side panel narrower than 2, and either platine or a height
			// above 2, the height is stored, an alert is shown and the angle type is switched
			// instead of resizing. The rest of the method is skipped.
			if ( ligneActu == 2 ) {
				Global.hauteurCadresDefaut2 = iHauteur;
			} else if ( ligneActu == 3 ) {
				Global.hauteurCadresDefaut3 = iHauteur;
			}
			afficheAlerte();
			StartCoroutine( BasculerEnAngleDroit() );
			return;
		}
		if ( ligneActu == 2 ) {
			Global.hauteurCadresDefaut2 = iHauteur;
		} else if ( ligneActu == 3 ) {
			Global.hauteurCadresDefaut3 = iHauteur;
		}

		// les toggles
		GameObject go_Toggle0 = GameObject.Find("ToggleHauteurPB" + ligneActu + "0");
		// The six height toggles for this line are found by name ("ToggleHauteurPB" + line +
		// suffix) and enabled again.
		GameObject go_Toggle0b = GameObject.Find("ToggleHauteurPB" + ligneActu + "0B");
		GameObject go_Toggle1 = GameObject.Find("ToggleHauteurPB" + ligneActu + "1");
		GameObject go_Toggle2 = GameObject.Find("ToggleHauteurPB" + ligneActu + "2");
		GameObject go_Toggle3 = GameObject.Find("ToggleHauteurPB" + ligneActu + "3");
		GameObject go_Toggle4 = GameObject.Find("ToggleHauteurPB" + ligneActu + "4");
		go_Toggle0.GetComponent<Toggle>().interactable = true;
		go_Toggle0b.GetComponent<Toggle>().interactable = true;
		go_Toggle1.GetComponent<Toggle>().interactable = true;
		go_Toggle2.GetComponent<Toggle>().interactable = true;
		go_Toggle3.GetComponent<Toggle>().interactable = true;
		go_Toggle4.GetComponent<Toggle>().interactable = true;

		foreach( grille _grille in gameObject.transform.GetComponentsInChildren<grille>())
		{
			// Only level-1 panels take the new height and refresh their pare-filet.
			if ( _grille.niveau == 1 ) {
				_grille.changeHauteur( iHauteur, true );
				_grille.majPareFilet();
			}
		}

		// Angle pieces held by the palissades take the same height at the end nearest this line,
		// and their corner post's pare-ballon is then refreshed. Without angle pieces, the
		// palissades only recompute their post raises.
		if ( Global.angleType > 0) {
			if ( ! Global.bAnglesDansPalissade ) {
				if ( ligneActu == 2 ) {
					palissadeRef.GetComponent<palissade>().premiereGrille.changeHauteur( iHauteur, true );
					palissadeRefBas.GetComponent<palissade>().premiereGrille.changeHauteur( iHauteur, true );
					palissadeRef.GetComponent<palissade>().premiereGrille.majPareFilet();
					palissadeRefBas.GetComponent<palissade>().premiereGrille.majPareFilet();
					
					majPoteauAngleFronton( palissadeRef.GetComponent<palissade>(), true);
					majPoteauAngleFronton( palissadeRefBas.GetComponent<palissade>(), true);
				} else {
					palissadeRef.GetComponent<palissade>().derniereGrille.changeHauteur( iHauteur, true );
					palissadeRefBas.GetComponent<palissade>().derniereGrille.changeHauteur( iHauteur, true );
					palissadeRef.GetComponent<palissade>().derniereGrille.majPareFilet();
					palissadeRefBas.GetComponent<palissade>().derniereGrille.majPareFilet();
					
					majPoteauAngleFronton( palissadeRef.GetComponent<palissade>(), false);
					majPoteauAngleFronton( palissadeRefBas.GetComponent<palissade>(), false);
				}
			}
		} else {
			StartCoroutine( palissadeRef.GetComponent<palissade>().majRehaussePoteaux() );
			StartCoroutine( palissadeRefBas.GetComponent<palissade>().majRehaussePoteaux() );
		}
		// But
		but _but = gameObject.GetComponentInChildren<but>();
		// A row wiped by RazLigne has no goal, so the lookup can return null.
		if ( _but != null ) {
			_but.majPareFilet();
		}
		
		// On change le rehaussement des poteaux à l'arrêt
		StartCoroutine( majRehaussePoteauxFronton() );
	}

	/// <summary>
	/// grillePerso holds, by position: 0 mesh, 1 line number, 2 height, 3 mesh target (2 uses
	/// grille2m, above 2 grille3m, otherwise the panel itself), 4 first cell of the panel, 5
	/// pare-filet flag (1 means set). Only the first matching panel on the matching line is
	/// changed.
	/// </summary>
	public void rafficheGrillePerso( int[] grillePerso ) {
		// tout parcourir et retrouver les grilles identiques fonction des paramètres
		if ( grillePerso[1] == ligneActu ) {
			foreach( grille _grille in gameObject.transform.GetComponentsInChildren<grille>())
			{
				if ( _grille.indice == grillePerso[4] ) {
					// normalement toutes les grille sont en hauteur 1
					// On change d'abord la grille
					_grille.changeHauteur( grillePerso[2], false ); // false : ne pas changer grillePerso
					// On initialise les grilles (voir içi, on risque d'avoir un pb de lag pour les gauches
					_grille.initGrille( false, 0 ); // initGrille( bool grillePerso, int pasDouble )
					// Recuperer la valeur du perso
					bool bparebal = false;
					if ( grillePerso[5] == 1 )
						bparebal = true;
					_grille.bPareFiletSet = bparebal;
					
					// Incliner si c'est une grille inclinée
					if ( grillePerso[3] > 1 ) {
						if ( grillePerso[3] == 2 ) {
							_grille.grille2m.GetComponent<grille>().changeMesh( grillePerso[0] );
						} else {
							_grille.grille3m.GetComponent<grille>().changeMesh( grillePerso[0] );
						}
					} else {
						_grille.changeMesh( grillePerso[0] );
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// poteauPerso holds, by position: 0 doubled flag, 1 cell, 3 pare-ballon flag, where 1 turns it
	/// off. The first post on that cell is updated and the search stops.
	/// </summary>
	public void raffichePoteauPerso( int[] poteauPerso ) {
		// tout parcourir et retrouver les poteaux identiques fonction des paramètres
		foreach( poteau _poteau in gameObject.transform.GetComponentsInChildren<poteau>())
		{
			if ( _poteau.indice == poteauPerso[1] ) {
				// On change d'abord le doublage du poteau
				if ( poteauPerso[0] == 1 ) {
					_poteau.changeDoublePoteau( true, true );
				} else {
					_poteau.changeDoublePoteau( false, true );
				}
				// Recuperer la valeur du perso
				if ( poteauPerso[3] == 1 ) {
					_poteau.bPareBallon = false;
					_poteau.switchPareBallon( false, true );
				} else {
					_poteau.bPareBallon = true;
					_poteau.switchPareBallon( false, true );
				}
				break;
			}
		}
	}

	public void creerFiletToit() {
		if ( ligneActu == 2 ) {
			if ( Global.bFiletToit ) {
				// Without angle pieces, one roof net covers the palissade length by this row's
				// length at the default pare-ballon height, and the corner and side nets stay
				// hidden.
				if ( Global.angleType == 0 ) {
					Terrain0.transform.GetChild(3).gameObject.SetActive( Global.bFiletToit );
					Terrain0.transform.GetChild(4).gameObject.SetActive( false );
					Terrain0.transform.GetChild(5).gameObject.SetActive( false );
					Terrain0.transform.GetChild(6).gameObject.SetActive( false );
					Terrain0.transform.GetChild(7).gameObject.SetActive( false );
					Terrain0.transform.GetChild(8).gameObject.SetActive( false );
					Terrain0.transform.GetChild(9).gameObject.SetActive( false );

                    Terrain0.transform.GetChild(3).localScale = new Vector3(10*palissadeRef.GetComponent<palissade>().posObjets, 0.1f, 10*posObjets);
					Vector3 locP = Terrain0.transform.GetChild(3).position;
					locP.y = Global.hauteurPareBallonDefaut0;
					Terrain0.transform.GetChild(3).position = locP;
					Terrain0.transform.GetChild(1).localScale = new Vector3(10*palissadeRef.GetComponent<palissade>().posObjets, 0.1f, 10*posObjets);
				} else {
					// Offsets per angle type, in metres: type 2 narrows the ground by 0.1 and type
					// 1 widens it by 0.1, with small corrections to the side strips. The defaults
					// apply to any other type.
					float deltaAngleRond = 0;
					float deltaAngleRond0 = 0;
					float deltaMoinsFronton0 = 1.1f;
					float deltaPlusFronton0 = 0;
					if ( Global.angleType == 2 ) {
						deltaAngleRond = -0.1f;
						deltaAngleRond0 = 0.01f;
						deltaMoinsFronton0 = 1.1f;
						deltaPlusFronton0 = 0;
					} else if ( Global.angleType == 1 ) {
						deltaAngleRond = 0.1f;
						deltaAngleRond0 = -0.01f;
						deltaMoinsFronton0 = 1;
						deltaPlusFronton0 = 0.01f;
					}
					// face fronton (-0.1) left
					float scalerF = (palissadeRef.GetComponent<palissade>().posObjets - deltaMoinsFronton0) / 2;
					// scalerF sets the x of the side strips and the facing nets; scalerP and
					// scalerPP put the four corner nets at half the palissade length and half this
					// row's length. Example: palissade 40 m with type 2 gives scalerF (40 - 1.1) /
					// 2 = 19.45.
					float scalerP = palissadeRef.GetComponent<palissade>().posObjets / 2;
					Terrain0.transform.GetChild( 0 ).gameObject.SetActive( true );
					Terrain0.transform.GetChild( 2 ).gameObject.SetActive( true );
					Terrain0.transform.GetChild( 0 ).localScale = new Vector3(100*(0.1f+deltaAngleRond0+deltaPlusFronton0), 0.1f, 10*posObjets);
					Terrain0.transform.GetChild( 0 ).position = new Vector3(-scalerF, 0, 0);
					// After the world x is set, local z is reset to 0 so the strip stays centred
					// along the row.
					Vector3 tempLoc = Terrain0.transform.GetChild( 0 ).localPosition;
					Terrain0.transform.GetChild( 0 ).localPosition = new Vector3(tempLoc.x, tempLoc.y, 0);
					// Zone d'angle-sales
					float deltaAngle = 2;
					if ( Global.angleType == 2 ) {
						deltaAngle = 2.2f;
					}
					// The ground is narrowed by 2.1 m across and lengthened by 2 m (2.2 m for type
					// 2) along the row. Example: palissade 40 m, row 18 m, type 2 gives 10 × 37.8
					// by 10 × 20.2.
					Terrain0.transform.GetChild( 1 ).localScale = new Vector3(10*(palissadeRef.GetComponent<palissade>().posObjets-2.1f+deltaAngleRond), 0.1f, 10*(posObjets+deltaAngle));
					Terrain0.transform.GetChild( 2 ).localScale = new Vector3(100*(0.1f+deltaAngleRond0+deltaPlusFronton0), 0.1f, 10*posObjets);
					Terrain0.transform.GetChild( 2 ).position = new Vector3(scalerF, 0, 0);
					tempLoc = Terrain0.transform.GetChild( 2 ).localPosition;
					Terrain0.transform.GetChild( 2 ).localPosition = new Vector3(tempLoc.x, tempLoc.y, 0);
					Terrain0.transform.GetChild(3).gameObject.SetActive( Global.bFiletToit );
					Terrain0.transform.GetChild(4).gameObject.SetActive( Global.bFiletToit );
					Terrain0.transform.GetChild(5).gameObject.SetActive( Global.bFiletToit );
					Terrain0.transform.GetChild(6).gameObject.SetActive( Global.bFiletToit );
					Terrain0.transform.GetChild(7).gameObject.SetActive( Global.bFiletToit );
					Terrain0.transform.GetChild(8).gameObject.SetActive( Global.bFiletToit );
					Terrain0.transform.GetChild(9).gameObject.SetActive( Global.bFiletToit );
					// Faire le filet toit
					Terrain0.transform.GetChild(3).localScale = new Vector3(10*(palissadeRef.GetComponent<palissade>().posObjets-2.1f+deltaAngleRond), 0.1f, 10*(posObjets+deltaAngle));
					Vector3 locP = Terrain0.transform.GetChild(3).position;
					locP.y = Global.hauteurPareBallonDefaut0;
					Terrain0.transform.GetChild(3).position = locP;
					// Fait le filet des 4 poteaux
					
					// Pareballon FACE FRONTON
					Terrain0.transform.GetChild(5).localScale = new Vector3(100*(0.1f+deltaAngleRond0+deltaPlusFronton0), 0.1f, 10*posObjets);
					Terrain0.transform.GetChild(5).position = new Vector3(scalerF, Global.hauteurPareBallonDefaut0, 0);
					// Pareballon OPPOSE FRONTON
					Terrain0.transform.GetChild(4).localScale = new Vector3(100*(0.1f+deltaAngleRond0+deltaPlusFronton0), 0.1f, 10*posObjets);
					Terrain0.transform.GetChild(4).position = new Vector3(-scalerF, Global.hauteurPareBallonDefaut0, 0);
					float scalerPP = posObjets / 2;
					// Children 6 to 9 are placed at the four corners, (∓scalerP, ±scalerPP), at
					// pare-ballon height.
					Terrain0.transform.GetChild(6).position = new Vector3(-scalerP, Global.hauteurPareBallonDefaut0, scalerPP);
					Terrain0.transform.GetChild(7).position = new Vector3(scalerP, Global.hauteurPareBallonDefaut0, scalerPP);
					Terrain0.transform.GetChild(8).position = new Vector3(-scalerP, Global.hauteurPareBallonDefaut0, -scalerPP);
					Terrain0.transform.GetChild(9).position = new Vector3(scalerP, Global.hauteurPareBallonDefaut0, -scalerPP);
				}
			} else {
				Terrain0.transform.GetChild(3).gameObject.SetActive( false );
				Terrain0.transform.GetChild(4).gameObject.SetActive( false );
				Terrain0.transform.GetChild(5).gameObject.SetActive( false );
				Terrain0.transform.GetChild(6).gameObject.SetActive( false );
				Terrain0.transform.GetChild(7).gameObject.SetActive( false );
				Terrain0.transform.GetChild(8).gameObject.SetActive( false );
				Terrain0.transform.GetChild(9).gameObject.SetActive( false );
			}
		}
	}

	private void creerTerrain() {
		if ( ligneActu == 2 ) {
			creerFiletToit();
					// Same ground layout as in creerFiletToit, without the nets. With no angle
					// pieces, the side strips are hidden and the ground spans the palissade length
					// by this row's length.
					if ( Global.angleType == 0 ) {
						Terrain0.transform.GetChild(0).gameObject.SetActive( false );
						Terrain0.transform.GetChild(2).gameObject.SetActive( false );
						Terrain0.transform.GetChild(1).localScale = new Vector3(10*palissadeRef.GetComponent<palissade>().posObjets, 0.1f, 10*posObjets);
					} else {
						float deltaAngleRond = 0;
						float deltaAngleRond0 = 0;
						float deltaMoinsFronton0 = 1.1f;
						float deltaPlusFronton0 = 0;
						if ( Global.angleType == 2 ) {
							deltaAngleRond = -0.1f;
							deltaAngleRond0 = 0.01f;
							deltaMoinsFronton0 = 1.1f;
							deltaPlusFronton0 = 0;
						} else if ( Global.angleType == 1 ) {
							deltaAngleRond = 0.1f;
							deltaAngleRond0 = -0.01f;
							deltaMoinsFronton0 = 1;
							deltaPlusFronton0 = 0.01f;
						}
						Terrain0.transform.GetChild( 0 ).gameObject.SetActive( true );
						Terrain0.transform.GetChild( 2 ).gameObject.SetActive( true );
						Terrain0.transform.GetChild( 0 ).localScale = new Vector3(100*(0.1f+deltaAngleRond0+deltaPlusFronton0), 0.1f, 10*posObjets);
						Terrain0.transform.GetChild( 0 ).position = new Vector3(-(palissadeRef.GetComponent<palissade>().posObjets-deltaMoinsFronton0)/2, 0, 0);
						Vector3 tempLoc = Terrain0.transform.GetChild( 0 ).localPosition;
						Terrain0.transform.GetChild( 0 ).localPosition = new Vector3(tempLoc.x, tempLoc.y, 0);

						float deltaAngle = 2;
						if ( Global.angleType == 2 ) {
							deltaAngle = 2.2f;
						}
						Terrain0.transform.GetChild( 1 ).localScale = new Vector3(10*(palissadeRef.GetComponent<palissade>().posObjets-2.1f+deltaAngleRond), 0.1f, 10*(posObjets+deltaAngle));
						Terrain0.transform.GetChild( 2 ).localScale = new Vector3(100*(0.1f+deltaAngleRond0+deltaPlusFronton0), 0.1f, 10*posObjets);
						Terrain0.transform.GetChild( 2 ).position = new Vector3((palissadeRef.GetComponent<palissade>().posObjets-deltaMoinsFronton0)/2, 0, 0);
						tempLoc = Terrain0.transform.GetChild( 2 ).localPosition;
						Terrain0.transform.GetChild( 2 ).localPosition = new Vector3(tempLoc.x, tempLoc.y, 0);
					}
			// Court markings depend on the sizes just set, so they are refreshed last.
			majLignesTerrain();
		}
	}

	public void majLignesTerrain() {
		// Courts longer than 17 m and at least 7 m wide get the goal circles redrawn at both ends
		// from the current colour, and the centre circle moved next to this goal's marker. Courts
		// under 15 m lose the goal circles; other sizes leave them unchanged.
		if ( longueurTerrain > 1700 && largeurTerrain > 699 ) {
			cercleCentreTerrain.transform.GetChild( 0 ).gameObject.SetActive( false );
			cercleCentreTerrain.transform.GetChild( 1 ).gameObject.SetActive( false );
			razLignesCercles( frontonGauche.GetComponentInChildren<but>() );
			razLignesCercles( frontonDroite.GetComponentInChildren<but>() );
			majLignesCercles( frontonGauche.GetComponentInChildren<but>() );
			majLignesCercles( frontonDroite.GetComponentInChildren<but>() );
			// The marker is found through the child path 0/8/0 under the goal, so the goal
			// prefab's hierarchy must keep that shape.
			Transform repereCercle = butFronton.transform.GetChild(0).GetChild(8).GetChild(0);
			if ( repereCercle ) {
				cercleCentreTerrain.transform.position = new Vector3(0, 0.015f, repereCercle.position.z + 0.1f );
			}
		} else if ( longueurTerrain < 1500 ) {
			razLignesCercles( frontonGauche.GetComponentInChildren<but>() );
			razLignesCercles( frontonDroite.GetComponentInChildren<but>() );
		}
		float deltaAngles = 0;
		if ( Global.angleType > 0 ) {
			deltaAngles = 2;
		}
		// The centre line's length follows the row, plus 2 m when angle pieces are used, scaled by
		// 1/10.
		cercleCentreTerrain.transform.GetChild( 2 ).localScale = new Vector3(0.005f, 1, (posObjets+deltaAngles)/10);
	}

	private void majLignesCercles( but monbut ) {
		// Colour index 0 uses the first set of markings and any index above 1 the second; index 1
		// shows only the centre circle's first child.
		if ( scriptCouleurs.indiceCouleurTerrain == 0 ) {
			monbut.transform.GetChild(0).GetChild(8).GetChild(0).gameObject.SetActive( true );
			cercleCentreTerrain.transform.GetChild( 0 ).gameObject.SetActive( true );
		} else if ( scriptCouleurs.indiceCouleurTerrain > 1 ) {
			monbut.transform.GetChild(0).GetChild(8).GetChild(1).gameObject.SetActive( true );
			cercleCentreTerrain.transform.GetChild( 1 ).gameObject.SetActive( true );
		} else {
			cercleCentreTerrain.transform.GetChild( 0 ).gameObject.SetActive( true );
		}
	}

	/// <summary>
	/// Hides both goal-circle variants under the child path 0/8.
	/// </summary>
	private void razLignesCercles( but monbut ) {
		monbut.transform.GetChild(0).GetChild(8).GetChild(0).gameObject.SetActive( false );
		monbut.transform.GetChild(0).GetChild(8).GetChild(1).gameObject.SetActive( false );
	}


	/// <summary>
	/// Bins and bikes attach at a post's cell; a Coffre attaches to the panel that covers a
	/// sensor's cell. The z found is local, and the new object is placed in local coordinates after
	/// parenting; when nothing matches, z stays at 0.
	/// </summary>
	public void ajoutAccessoire( string nomAccessoire, int position ) {
		// Retrouver la position sur l'axe Z du poteau ou de l'intervalle
		float trouverZ = 0;
		if ( !nomAccessoire.Contains( "Coffre" ) ) {
			foreach( poteau _poteau in gameObject.GetComponentsInChildren<poteau>())
			{
				if ( _poteau.indice == position ) {
					trouverZ = _poteau.transform.localPosition.z;
				}
			}
		} else {
			// Retrouver la position sur l'axe Z de l'intervalle
			foreach( capteurAccessoire capteur in ConteneurCapteursCoffrePalissade.GetComponentsInChildren<capteurAccessoire>( true ) )
			{
				// The sensor's indiceBloc is a cell, and the panel covering it is the one with the
				// highest first cell at or below it.
				if ( capteur.indiceBloc == position ) {
					grille grilleInt = getGrilleFromCapteurIndex( capteur.indiceBloc );
					if ( !grilleInt ) {
						break;
					}
					trouverZ = grilleInt.transform.parent.localPosition.z;
					break;
				}
			}
		}

		int rotateAngle = -90;
		if ( ligneActu == 2 ) {
			rotateAngle = 90;
		}
		GameObject clone = (GameObject)Instantiate(Resources.Load("objets/" + nomAccessoire), new Vector3(0, 0.601f, trouverZ) , Quaternion.Euler(-90, rotateAngle, 0));
		Global.ChangeLayers( clone, "Frontons" );
		clone.transform.parent = gameObject.transform;
		if ( ! nomAccessoire.Contains( "Coffre" ) ) {
			clone.transform.localPosition = new Vector3(-0.8f + (ligneActu-2) * 1.6f, 0, trouverZ);
		} else {
			float yPos = clone.transform.localPosition.y;
			// A Coffre keeps the height it was created at and is shifted 0.775 toward -z from the
			// panel's origin.
			float deltaNZ = trouverZ - 0.775f;
			clone.transform.localPosition = new Vector3(0, yPos, deltaNZ);
		}
		clone.GetComponent<accessoires>().indicePos = position;
		clone.GetComponent<accessoires>().nomAccessoire = nomAccessoire;
		// The name's substring picks the table to record in; "oubelle" matches whether the first
		// letter is upper or lower case.
		if ( nomAccessoire.Contains( "Velo" ) ) {
			tabAccessoiresVelo[position] = nomAccessoire;
		} else if ( nomAccessoire.Contains( "Coffre" ) ) {
			tabAccessoiresCoffre[position] = nomAccessoire;
		} else if ( nomAccessoire.Contains( "oubelle" ) ) {
			tabAccessoiresPoubelle[position] = nomAccessoire;
		}
	}

	private grille getGrilleFromCapteurIndex( int capteurIndex ) {
		// Includes inactive panels, and returns null when no panel starts at or before the cell.
		return gameObject.GetComponentsInChildren<grille>( true ).Where( o => o.indice <= capteurIndex ).OrderByDescending( o => o.indice ).FirstOrDefault();
	}
	private poteau[] getPoteauxFromCapteurIndex( int capteurIndex ) {
		// Returns the nearest post at or below the cell and the nearest at or above it. Both are
		// the same post when one sits on the cell, and either may be null at the ends.
		poteau[] poteaux = gameObject.GetComponentsInChildren<poteau>( true );
		return new poteau[]
		{
			poteaux.Where( o => o.indice <= capteurIndex ).OrderByDescending( o => o.indice ).FirstOrDefault(),
			poteaux.Where( o => o.indice >= capteurIndex ).OrderBy( o => o.indice ).FirstOrDefault()
		};
	}

	public void suppressionAccessoire( string nomAccessoire, int position ) {
		// All three tables are cleared at that cell whatever the name, then the sensors are
		// rebuilt with the row's current x so the freed spot offers sensors again.
		tabAccessoiresVelo[position] = null;
		tabAccessoiresCoffre[position] = null;
		tabAccessoiresPoubelle[position] = null;
		// Recréer les blocs capteurs aux bonnes positions
		creerBlocsCapteurs( transform.position.x );
	}

	/// <summary>
	/// Returns 1 if the next post toward a goal is a goal post, 2 if one plain post lies between,
	/// and 0 otherwise or when the side flags do not match. Example: posts at 15 and 23 with goal
	/// post 31 give 1 for cell 23 and 2 for cell 15.
	/// </summary>
	private int CheckPoteauProchePMR( int i, bool bFrontonDroite, bool bPMRButGauche, bool bPMRButDroite ) {
		int indiceResult = 0;
		bool bButDroite = false;
		bool bButGauche = false;
		int nbPoteaux = 0;
		// The forward search stops at the second plain post. A goal post found first fixes the
		// side, mirrored for the right-hand fronton.
		for (int j = i + 1; j < tabConstruction.Length; j++ ) {
			if ( tabConstruction[j].Contains("poteauBut") ) {
				bButGauche = bFrontonDroite ? false : true;
				bButDroite = ! bButGauche;
				if ( nbPoteaux == 0 ) {
					indiceResult = 1;
				} else {
					indiceResult = 2;
				}
				break;
			}
			if ( tabConstruction[j].Contains("poteau") ) {
				nbPoteaux++;
				if ( nbPoteaux > 1 ) {
					break;
				}
			}
		}
		nbPoteaux = 0;
		// The backward search runs only if nothing was found forward, with the sides swapped.
		if ( indiceResult == 0 ) {
			for (int j = i - 1; j > 0; j-- ) {
				if ( tabConstruction[j].Contains("poteauBut") ) {
					bButGauche = bFrontonDroite ? true : false;
					bButDroite = ! bButGauche;
					if ( nbPoteaux == 0 ) {
						indiceResult = 1;
					} else {
						indiceResult = 2;
					}
				} else if ( tabConstruction[j].Contains("poteau") ) {
					nbPoteaux++;
					if ( nbPoteaux > 1 ) {
						break;
					}
				}
			}
		}

		if ( indiceResult > 0 ) {
			// A goal found on the right is paired with bPMRButGauche, and a goal found on the left
			// with bPMRButDroite.
			if ( (bButDroite && bPMRButGauche) || (bButGauche && bPMRButDroite) ) {
				return indiceResult;
			} else {
				return 0;
			}
		}
		return 0;
	}

	/// <summary>
	/// Tells whether the panel covering cell i, or a post next to it, lies beside a goal whose side
	/// has its PMR flag set. The side comes from which half of the row the cell is in, mirrored for
	/// the right-hand fronton.
	/// </summary>
	private bool CheckGrilleProchePMR( int i, bool bFrontonDroite, bool bPMRButGauche, bool bPMRButDroite ) {
		grille _grille = getGrilleFromCapteurIndex( i );
		bool bButDroite = false;
		bool bButGauche = false;
		bool bGaucheTerrainDroite = i < tabConstruction.Length / 2;
		bButDroite = bFrontonDroite ? ! bGaucheTerrainDroite : bGaucheTerrainDroite;
		bButGauche = ! bButDroite;
		if ( _grille.bNearButs ) {
			return (bButGauche && bPMRButGauche) || (bButDroite && bPMRButDroite);
		}
		poteau[] poteauxCollés = getPoteauxFromCapteurIndex( i );
		foreach (poteau poto in poteauxCollés ) {
			if ( poto && poto.bNearButs ) {
				return (bButGauche && bPMRButGauche) || (bButDroite && bPMRButDroite);
			}
		}
		return false;
	}

	/// <summary>
	/// positionX is the row's x offset and is used when placing new sensors.
	/// </summary>
	public void creerBlocsCapteurs( float positionX ) {
		// Supprimer les bloc existants
		foreach ( Transform child in ConteneurCapteursPoubelle.transform ) {
			Destroy( child.gameObject );
		}
		foreach ( Transform child in ConteneurCapteursVelo.transform ) {
			Destroy( child.gameObject );
		}
		foreach ( Transform child in ConteneurCapteursCoffrePalissade.transform ) {
			Destroy( child.gameObject );
		}

		// On cherche un à un les poteaux et les intervalles
		ConteneurCapteursPoubelle.SetActive( true );
		ConteneurCapteursVelo.SetActive( true );
		ConteneurCapteursCoffrePalissade.SetActive( true );
		// On lit le composant PMR s'il etait activé, on arrete les capteurs autours des buts
		bool miroirY = name.Contains( "Droite" );
		// A side whose fill setting equals 4 counts as PMR in the proximity checks.
		bool bRemplissageCoteGauche = miroirY ? Global.butDroiteRemplissageCoteGauche == 4 : Global.butGaucheRemplissageCoteGauche == 4;
		bool bRemplissageCoteDroite = miroirY ? Global.butDroiteRemplissageCoteDroite == 4 : Global.butGaucheRemplissageCoteDroite == 4;
		// Visits only odd cells (posts); a cell that already holds a bike accessory gets no
		// sensors.
		for ( int i = 1; i < tabAccessoiresPoubelle.Length-1; i += 2 ) {
			if ( tabAccessoiresVelo[i] == null || tabAccessoiresVelo[i] == "" ) {
				// Requires a post that is not beside the goal. The null check on the previous cell
				// also rules out cell 1, since index 0 is always null.
				if ( tabConstruction[i] != null && tabConstruction[i].Contains( "poteau" ) && tabConstruction[i-1] != null && !tabConstruction[i-1].Contains( "but" ) && !tabConstruction[i+1].Contains( "but" ) ) {
					// tester les prochains poteaux pour miniser le chemin des caméras
					int poteauProche = this.CheckPoteauProchePMR( i, miroirY, bRemplissageCoteGauche, bRemplissageCoteDroite );
					// A post adjacent to a PMR goal gets no sensor, a post one further away gets
					// only a bin sensor, and the others get both bin and bike sensors.
					if ( poteauProche != 1 ) {
						float deltaX = 0.8f;
						if ( ligneActu == 3 ) {
							deltaX = -0.8f;
						}
						float deltaAngleRond = 0;
						if ( Global.angleType > 0 ) {
							deltaAngleRond = 1f;
						}
						if ( Global.angleType == 2 ) {
							deltaAngleRond = 1.1f;
						}

						//Instantier le bloc poubelle
						poteau[] _listePoteaux = gameObject.GetComponentsInChildren<poteau>();
						// The world position of the post on this cell, left at zero if none is
						// found, supplies the x (less deltaX) and z of the sensor's local position
						// after parenting. This replaces the position given when it was created.
						Vector3 posPot = new Vector3(0, 0, 0);
						foreach ( poteau _poteau in _listePoteaux)
						{
							if ( _poteau.indice == i ) {
								posPot = _poteau.transform.position;
							}
						}

						GameObject blocCapteurP = (GameObject)Instantiate(Resources.Load("objets/blocCapteur"), new Vector3(positionX - deltaX, 0, i * 0.25f - 0.25f - deltaAngleRond - posObjets / 2) , Quaternion.Euler(0, 90, 0));
						capteurAccessoire capteurPoubelle = blocCapteurP.GetComponentInChildren<capteurAccessoire>();
						capteurPoubelle.indiceBloc = i;
						blocCapteurP.transform.parent = ConteneurCapteursPoubelle.transform;
						Global.ChangeLayers( blocCapteurP, "Frontons" );
						blocCapteurP.transform.localPosition = new Vector3(posPot.x - deltaX, 0, posPot.z);

						// Instantier le bloc vélo
						if ( poteauProche < 2 ) {
							GameObject blocCapteurCP = (GameObject)Instantiate(Resources.Load("objets/blocCapteur"), new Vector3(positionX - deltaX, 0, i * 0.25f - 0.25f - deltaAngleRond - posObjets / 2) , Quaternion.Euler(0, 90, 0));
							blocCapteurCP.GetComponentInChildren<capteurAccessoire>().indiceBloc = i;
							blocCapteurCP.transform.parent = ConteneurCapteursVelo.transform;
							Global.ChangeLayers( blocCapteurCP, "Frontons" );
							blocCapteurCP.transform.localPosition = new Vector3(posPot.x - deltaX, 0, posPot.z);
						}
					}
				}
			}
		}
		
		// Blocs coffres sur les grilles de 1m55
		string grillePrecedente = "";
		// Coffre sensors are tested on even cells, and each grille1m55 panel is handled once.
		int nbGrillesRempliesPrec = 0;
		// Box sensors go on 1m55 panels only, one per panel. i += 4 plus the loop's += 2 jumps
		// past the rest of the panel.
		for ( int i = 2; i < tabAccessoiresCoffre.Length-1; i += 2 ) {
			if ( tabConstruction[i] != null ) {
				if ( grillePrecedente == "grille1m55" && !tabConstruction[i].Contains( "grille1m55" ) ) {
					nbGrillesRempliesPrec++;
				}
				grillePrecedente = tabConstruction[i];
				// indiceBloc = i + 2 is the middle of the panel's five cells. Example: a
				// grille1m55 on cells 2 to 6 gives indiceBloc 4.
				if ( tabConstruction[i].Contains( "grille1m55" ) && !tabConstruction[i+1].Contains( "but" ) ) {
					// tester les prochains poteaux pour miniser le chemin des caméras
					int indiceBloc = i+2;
					bool bcheckGrilleProchePMR = this.CheckGrilleProchePMR( indiceBloc, miroirY, bRemplissageCoteGauche, bRemplissageCoteDroite );
					if ( ! bcheckGrilleProchePMR ) {
						positionX = miroirY ? Mathf.Abs( positionX ) : positionX;
						float deltaX = 0f;
						if ( ligneActu == 1 ) {
							deltaX = -0.0f;
						}
						float deltaAngleRond = 0;
						if ( Global.angleType > 0 ) {
							deltaAngleRond = 1f;
						}
						if ( Global.angleType == 2 ) {
							deltaAngleRond = 1.1f;
						}

						//Instantier le bloc coffre
						Transform grilleParent = getGrilleFromCapteurIndex( indiceBloc ).transform.parent;
						Vector3 posGrille = grilleParent.localPosition;

						// rotation -90 droite t 90 gauche
						Quaternion rotateQ = ligneActu == 2 ? Quaternion.Euler(0, 0, 0) : Quaternion.Euler(0, 180, 0);
						GameObject blocCapteurP = (GameObject)Instantiate(Resources.Load("objets/blocCapteur"), new Vector3(positionX - deltaX, 0, -( indiceBloc * 0.25f ) + deltaAngleRond + 0.25f + posObjets / 2) , rotateQ );
						blocCapteurP.GetComponentInChildren<capteurAccessoire>().indiceBloc = indiceBloc;
						blocCapteurP.transform.parent = ConteneurCapteursCoffrePalissade.transform;
						Global.ChangeLayers( blocCapteurP, "Frontons" );
						if ( Global.angleType == 2 ) {
							blocCapteurP.GetComponentInChildren<capteurAccessoire>().setMaterial( 1 );
						}
					}
					i += 4;
				}
			}

		}
	}

	// Return the first grille or poteau,
	// parameter sens can take two values ( -2 0, +2 )
	// -2 : return the first grille according to -Z vector
	// +2 : return the first grille as oposed to -Z vector
	public Transform getFirstLastGrille( int sens ) {
		// Starts from the goal cell. sens < 0 returns the level-1 panel with the highest cell
		// above it, sens > 0 the one with the lowest cell below it; sens 0, or no such panel,
		// returns null.
		int iExtreme = case50;
		Transform result = null;
		foreach( grille _grille in gameObject.GetComponentsInChildren<grille>())
		{
			if ( _grille.niveau == 1 ) {
				if ( sens < 0 && iExtreme < _grille.indice ) {
					result = _grille.transform;
					iExtreme = _grille.indice;
				} else if ( sens > 0 && iExtreme > _grille.indice ) {
					result = _grille.transform;
					iExtreme = _grille.indice;
				}
			}
		}
		return result;
	}

	public int getHauteurPrecNextGrille( int indicePoteau, int sens ) {
		// Finds the level-1 panel nearest before (sens < 0) or after (sens > 0) the given cell and
		// returns its taille; with no such panel, or sens 0, it returns 1.
		int indiceProche = sens > 0 ? ( int.MaxValue ) : 0;
		grille result = null;
		foreach( grille _grille in gameObject.GetComponentsInChildren<grille>())
		{
			if ( _grille.niveau == 1 ) {
				if ( sens < 0 && _grille.indice < indicePoteau ) {
					if ( _grille.indice > indiceProche ) {
						result = _grille;
						indiceProche = _grille.indice;
					}
				} else if ( sens > 0 && _grille.indice > indicePoteau ) {
					if ( _grille.indice < indiceProche ) {
						result = _grille;
						indiceProche = _grille.indice;
					}
				}
			}
		}
		if ( result != null ) {
			return result.taille;
		} else {
			return 1;
		}
	}

	public Transform getFirstLastPoteau( int sens ) {
		// Same search as getFirstLastGrille, but over all posts at any level.
		int iExtreme = case50;
		Transform result = null;
		foreach( poteau _poteau in gameObject.GetComponentsInChildren<poteau>())
		{
			if ( sens < 0 && iExtreme < _poteau.indice ) {
				result = _poteau.transform;
				iExtreme = _poteau.indice;
			} else if ( sens > 0 && iExtreme > _poteau.indice ) {
				result = _poteau.transform;
				iExtreme = _poteau.indice;
			}
		}
		return result;
	}

	// METHOD RAFFICHAGE FRONTON
	// Methode à l'appel des buttons de modif de hauteurButPareballon
	public void switchPareBallon( int hauteurPareBallon ) {
		// Forwards with bPareFilet false, so the roof net is switched off when the height changes.
		switchPareBallon( hauteurPareBallon, false );
	}

	public void switchPareBallon( int hauteurPareBallon, bool bPareFilet = false ) {
		// Does nothing outside pare-ballon mode, or when the height already equals this line's
		// stored default.
		if ( Global.bModePareBallon ) {
			int pareBallonAppliquee = ligneActu == 2 ? Global.hauteurPareBallonDefaut2 : Global.hauteurPareBallonDefaut3;
			if ( hauteurPareBallon != pareBallonAppliquee ) {
				if ( ligneActu == 2 ) {
					Global.hauteurPareBallonDefaut2 = hauteurPareBallon;
					Toggle toggle2 = GameObject.Find("ToggleHauteurGrilles22").GetComponent<Toggle>();
					
					// Height 2 disables the grid toggle numbered 2 for this line and greys its
					// label; any other height enables it again with a white label.
					if ( hauteurPareBallon == 2 ) {
						toggle2.interactable = false;
						toggle2.GetComponentInChildren<Text>().color = new Color(180/255.0f, 180/255.0f, 180/255.0f);
					} else {
						toggle2.interactable = true;
						toggle2.GetComponentInChildren<Text>().color = new Color(255/255.0f, 255/255.0f, 255/255.0f);
					}
				} else {
					Global.hauteurPareBallonDefaut3 = hauteurPareBallon;
					Toggle toggle3 = GameObject.Find("ToggleHauteurGrilles32").GetComponent<Toggle>();
					
					if ( hauteurPareBallon == 2 ) {
						toggle3.interactable = false;
						toggle3.GetComponentInChildren<Text>().color = new Color(180/255.0f, 180/255.0f, 180/255.0f);
					} else {
						toggle3.interactable = true;
						toggle3.GetComponentInChildren<Text>().color = new Color(255/255.0f, 255/255.0f, 255/255.0f);
					}
					
				}
				// Unless the call comes from the pare-filet path, the roof net is switched off and
				// both of its toggles are unticked without firing their events.
				if ( ! bPareFilet ) {
					Global.bFiletToit = false;
					GameObject.Find("ToggleFiletToit33").GetComponent<Toggle>().SetIsOnWithoutNotify( false );
					GameObject.Find("ToggleFiletToit34").GetComponent<Toggle>().SetIsOnWithoutNotify( false );
				}

				scriptGlobal.forcerMajLigne(true, true);
			}
		}
	}

	public void majGrillesPanneauBut() {
		gameObject.GetComponentInChildren<but>().affichePaniersButPrincipal();
	}


	/// <summary>
	/// Returns four panels: [0] the near-goal panel with the lower cell and [1] the one with the
	/// higher cell, then [2] and [3] the neighbours of those two in child order when they exist.
	/// Two near-goal panels are expected among the children.
	/// </summary>
	private grille[] getGrillesNearBut() {
		grille[] result = new grille[2];
		grille[] grillesToutesBut = new grille[4];
		grille[] _grilles = gameObject.GetComponentsInChildren<grille>();
		int iNearButFound = 0;
		int[] indiceFoundGril = new int[2] { -1, -1 };
		// On recherche les grilles à proximité du but
		for ( int i = 0; i < _grilles.Length; i++ ) {
			if ( _grilles[i].bNearButs ) {
				result[iNearButFound] = _grilles[i];
				indiceFoundGril[iNearButFound] = i;
				iNearButFound++;
				if ( iNearButFound > 1 ) {
					break;
				}
			}
		}
		// On trie les grilles à l'envers car un fronton commence par la fin
		grillesToutesBut[0] = result.OrderBy( g => g.indice ).First();
		grillesToutesBut[1] = result.OrderByDescending( g => g.indice ).First();
		// On cherche les grilles corrrespondant aux cadres de la largeur d'un but, même si on n'en a pas ici
		if ( indiceFoundGril[0] > 0 && indiceFoundGril[1] > 0
			&& indiceFoundGril[1] < _grilles.Length -1 ) {
			grillesToutesBut[2] = result[0] == grillesToutesBut[0] ? _grilles[ indiceFoundGril[0] - 1] : _grilles[ indiceFoundGril[1] + 1];
			grillesToutesBut[3] = result[1] == grillesToutesBut[1] ? _grilles[ indiceFoundGril[1] + 1 ] : _grilles[ indiceFoundGril[0] - 1 ];
		}
		return grillesToutesBut;
	}

	/// <summary>
	/// Waits one frame so objects destroyed during a rebuild are gone. It then resets doubling on
	/// every post and turns the pare-ballon on for ordinary posts, and also for near-goal posts
	/// without an accessory when bManuel is set. DoubleurPoteauxFronton then picks, in
	/// MaximumSymetrie mode at this line's height, which posts are doubled and which get a
	/// pare-ballon.
	/// </summary>
	public IEnumerator majRehaussePoteauxFronton(bool bManuel = false) {
		yield return null;
		var poteaux = this.gameObject.GetComponentsInChildren<poteau>().ToList();
		var grilles = this.gameObject.GetComponentsInChildren<grille>().ToList();
		int iPareBallonActu = ligneActu == 2 ? Global.hauteurPareBallonDefaut2 : Global.hauteurPareBallonDefaut3;

		foreach(var o in poteaux)
		{
			o.changeDoublePoteau(false);
			if(!o.bBut && !o.bNearButs && !o.bNearAccessoire)
			{
				o.iDoublable = 1;
				o.bPareBallon = true;
				if(o.paliFrontonObjet != null)
					o.switchPareBallon(false);
			}
			else if(bManuel && o.bNearButs && !o.bNearAccessoire)
			{
				o.iDoublable = 1;
				o.bPareBallon = true;
				if(o.paliFrontonObjet != null)				
					o.switchPareBallon(false);
			}
			
		}

		// Item1 lists the posts to double; Item2 lists the posts whose pare-ballon is switched on,
		// except goal posts.
		var resultat = _doubleurFronton.ComputeFrontonPosts(poteaux, grilles, iPareBallonActu, DoubleurPoteauxFronton.Mode.MaximumSymetrie, false);
		var poteauxDoubles = resultat.Item1;

		foreach(var o in resultat.Item2)
		{
			if(!o.bBut)
				o.switchPareBallon(true);
		}

		foreach(var o in poteauxDoubles)
		{
			o.changeDoublePoteau(true);
		}
	}

	// Le but et le terrain est calibré, on calibre le fronton en fonction de la largeur du but et de l'année du terrain
	private IEnumerator manageGrilleButLargeur( grille grilleNearBut0, grille grilleNearBut1, poteau poteauNearBut0, poteau poteauNearBut1  ) {
		// Waits one frame, as majRehaussePoteauxFronton does, so the rebuilt children are the only
		// ones found.
		yield return null;
		if ( ligneActu == 3 ) {
			if ( grilleNearBut0 != null && grilleNearBut1 != null && (grilleNearBut0.largeurGrille < 2 || grilleNearBut1.largeurGrille < 2) && Global.angleType != 0 ) {
				// With angle pieces and a goal-side panel narrower than 2, platine or two
				// near-goal posts taller than 2 force a switch to angle type 0, and the coroutine
				// ends there.
				if ( Global.bPlatine || (poteauNearBut0.taille > 2 && poteauNearBut1.taille > 2) ) {
					afficheAlerte();
					StartCoroutine( BasculerEnAngleDroit() );

					yield break;
                }
			}
			// Courts exactly 850 or 900 cm wide show a width alert when the taller near-goal post
			// is 3 (without angles or platine) or at least 2 (with platine).
			if ( piste.largeurTerrain == 850 || piste.largeurTerrain == 900 ) {
				if ( poteauNearBut0 != null && poteauNearBut1 != null ) {
					int iTailleMax = Mathf.Max( poteauNearBut0.taille, poteauNearBut1.taille );
					bool bCasNonPlatineJuniorITailleIs3 = Global.angleType == 0 && !Global.bPlatine && iTailleMax == 3;
					bool bPlatineITailleAbove2 = Global.bPlatine && iTailleMax >= 2;
					if ( bCasNonPlatineJuniorITailleIs3 || bPlatineITailleAbove2 ) {
						piste _piste = FindObjectOfType(typeof(piste)) as piste;
						if ( _piste != null ) {
							_piste.afficheAlerteLargeurFronton();
						}
					}
				}
			}
			StartCoroutine( majRehaussePoteauxFronton() );
			// The other fronton's update is started on its own component, so it runs under that
			// object's lifetime.
			fronton frontonOppose = frontonGauche.GetComponent<fronton>();
			if ( frontonOppose != null ) {
				frontonOppose.StartCoroutine( frontonOppose.majRehaussePoteauxFronton() );
			}
        } else {
			StartCoroutine( palissadeRef.GetComponent<palissade>().majRehaussePoteaux() );
			StartCoroutine( palissadeRefBas.GetComponent<palissade>().majRehaussePoteaux() );
		}
	}

	/// <summary>
	/// Waits one frame, sets the three angle toggles to the right-angle option without firing their
	/// events, sets angleType to 0 and rebuilds both palissades.
	/// </summary>
	private IEnumerator BasculerEnAngleDroit() {
		yield return null;
		Toggle tArrondi = GameObject.Find("ToggleArrondi")?.GetComponent<Toggle>();
		Toggle t45 = GameObject.Find("Toggle45")?.GetComponent<Toggle>();
		Toggle tDroit = GameObject.Find("ToggleDroit")?.GetComponent<Toggle>();
		if ( tArrondi != null ) tArrondi.SetIsOnWithoutNotify( false );
		if ( t45 != null ) t45.SetIsOnWithoutNotify( false );
		if ( tDroit != null ) tDroit.SetIsOnWithoutNotify( true );

		Global.angleType = 0;
		palissadeRef.GetComponent<palissade>().majLigne( true );
		palissadeRefBas.GetComponent<palissade>().majLigne( true );
	}
}
