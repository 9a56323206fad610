/*
 * Plain serializable classes whose field names are the JSON keys of the save requests and the
 * server replies, so renaming a field changes the data sent or read. Save bodies put one section
 * under its own key beside id_projet. Most replies carry their payload under a result key, so the
 * read classes come with a wrapper that has a result field. Flags go out as int in the SaveData
 * classes but are read as bool in the matching Result and Item classes.
 */
using System;
using System.Collections.Generic;

// Corps JSON envoyés par savePHP (ToJson) et réponses lues (FromJson).

[Serializable]
public class SaveDataProjet
{
    /// <summary>
    /// Project details sent when saving. societe and bAdmin are ints here, while ProjetResult reads
    /// societe as a string and spells the postcode key CP rather than cp.
    /// </summary>
    public string cp;
    public string ville;
    public string nom;
    public int societe;
    public string telephone;
    public int bAdmin;
}

[Serializable]
public class SaveDataPiste
{
    /// <summary>
    /// Named after the fields of piste; PFLibre, QuartOuDemi and bRemplirPiste go out as int, but
    /// PisteResult reads the same keys as bool.
    /// </summary>
    public int longueurPF;
    public int largeurPF;
    public int longueurTerrain;
    public int largeurTerrain;
    public int longueurPFMax;
    public int largeurPFMax;
    public int nbCouloirs;
    public int largeurCouloirs;
    public int securiteAutourPiste;
    public int securiteInterieurPiste;
    public int PFLibre;
    public int QuartOuDemi;
    public int bRemplirPiste;
}

[Serializable]
public class SaveDataGlobals
{
    /// <summary>
    /// Every b-prefixed field is an int here and a bool in GlobalesResult; the other fields have
    /// the same type in both classes.
    /// </summary>
    public int bVolley;
    public int bButBresilienGauche;
    public int bButBresilienDroite;
    public int largeurButBresilienGauche;
    public int largeurButBresilienDroite;
    public int bPareFilet;
    public int angleType;
    public int hauteurCadresDefaut0;
    public int hauteurCadresDefaut1;
    public int hauteurCadresDefaut2;
    public int hauteurCadresDefaut3;
    public int bPanierBasketLateralGauche;
    public int bPanierBasketLateralDroite;
    public int hauteurPanierBasketLateralGauche;
    public int hauteurPanierBasketLateralDroite;
    public int typeGrille;
    public int butGaucheRemplissageCoteGauche;
    public int butGaucheRemplissageCoteDroite;
    public int butDroiteRemplissageCoteGauche;
    public int butDroiteRemplissageCoteDroite;
    public int butGaucheRemplissageHaut;
    public int butGaucheRemplissageBas;
    public int butDroiteRemplissageHaut;
    public int butDroiteRemplissageBas;
    public int bFiletToit;
    public int hauteurPareBallonDefaut0;
    public int hauteurPareBallonDefaut1;
    public int hauteurPareBallonDefaut2;
    public int hauteurPareBallonDefaut3;
    public int bAnglesDansPalissade;
    public int hauteurPanierBasketGauche;
    public int hauteurPanierBasketDroite;
    public int bPlatine;
    public int bEntretoise;
    public int nbSave;
    public int bPanierBasketPrincipalGauche;
    public int bPanierBasketPrincipalDroite;
    public int bGrillesButPrincipalGauche;
    public int bGrillesButPrincipalDroite;
    public int bPoteauxGalva;
}

[Serializable]
public class SaveDataCouleurs
{
    /// <summary>
    /// Used in both directions: CouleursStructure reads the reply into this same class, so the keys
    /// for saving and loading cannot drift apart.
    /// </summary>
    public int raquette;
    public int terrain;
    public int poteaux;
    public int acier;
    public int bois;
    public int plastique;
    public int piste;
}

[Serializable]
public class SaveDataGrilles
{
    /// <summary>
    /// One entry per grid. GrilleItem reads bPareFiletSet back as bool, and it lists the fields in
    /// another order, which has no effect because keys are matched by name.
    /// </summary>
    public int palissadeFronton;
    public int perso;
    public int taille;
    public int niveau;
    public int indice;
    public int bPareFiletSet;
}

[Serializable]
public class SaveDataPoteaux
{
    /// <summary>
    /// PoteauItem has no taille field, so a saved taille is not read back through it.
    /// </summary>
    public int palissadeFronton;
    public int bDouble;
    public int taille;
    public int indice;
    public int bPareBallon;
}

[Serializable]
public class SaveDataAccessoires
{
    /// <summary>
    /// Also the item type of AccessoiresStructure, so accessories are read back with the same three
    /// keys.
    /// </summary>
    public string name;
    public int position;
    public int palissade;
}

[Serializable]
public class SaveTrackDto
{
    /// <summary>
    /// Each save body pairs id_projet with one section, and the section field's name is its JSON
    /// key, here piste.
    /// </summary>
    public int id_projet;
    public SaveDataPiste piste;
}

[Serializable]
public class SaveGlobalsDto
{
    public int id_projet;
    public SaveDataGlobals globales;
}

[Serializable]
public class SaveCouleursDto
{
    public int id_projet;
    public SaveDataCouleurs couleurs;
}

[Serializable]
public class SaveGrillesDto
{
    public int id_projet;
    public List<SaveDataGrilles> grilles;
}

[Serializable]
public class SavePoteauxDto
{
    public int id_projet;
    public List<SaveDataPoteaux> poteaux;
}

[Serializable]
public class SaveAccessoiresDto
{
    public int id_projet;
    public List<SaveDataAccessoires> accessoires;
}

[Serializable]
public class SendEmailStructure
{
    /// <summary>
    /// Ville starts with a capital letter, unlike ville in SaveDataProjet; the key goes out exactly
    /// as written.
    /// </summary>
    public string email;
    public string imgURL;
    public string Ville;
    public string nom;
    public int bSociete;
}

[Serializable]
public class BasicPostStructure
{
    /// <summary>
    /// Generic reply made of a status and a result message, for calls that return nothing more.
    /// </summary>
    public string status;
    public string result;
}

[Serializable]
public class SaveProjetResult
{
    /// <summary>
    /// The project-creation reply adds the project code and the numeric project id to status and
    /// result.
    /// </summary>
    public string status;
    public string result;
    public string code_projet;
    public int id_projet;
}

[Serializable]
public class SaveVarianteResult
{
    public string status;
    public string result;
}

[Serializable]
public class VersionStructure
{
    /// <summary>
    /// Unlike the other read classes, the version reply is flat: its fields sit at the top level,
    /// and result is a plain string.
    /// </summary>
    public string result;
    public string videoAide;
    public bool bPlatines;
    public bool bActif;
}

[Serializable]
public class VarianteItem
{
    /// <summary>
    /// formatted_date stays a string; nothing here parses it.
    /// </summary>
    public int id;
    public string formatted_date;
}

[Serializable]
public class VariantesAllStructure
{
    public List<VarianteItem> result;
}

[Serializable]
public class VarianteResult
{
    public int id_variante;
    public int id_projet;
}

[Serializable]
public class VarianteStructure
{
    /// <summary>
    /// result is a single object here, whereas VariantesAllStructure holds a list.
    /// </summary>
    public VarianteResult result;
}

[Serializable]
public class PisteResult
{
    public int longueurPF;
    public int largeurPF;
    public int longueurTerrain;
    public int largeurTerrain;
    public int longueurPFMax;
    public int largeurPFMax;
    public int nbCouloirs;
    public int largeurCouloirs;
    public int securiteAutourPiste;
    public int securiteInterieurPiste;
    public bool PFLibre;
    public bool QuartOuDemi;
    public bool bRemplirPiste;
}

[Serializable]
public class PisteStructure
{
    public PisteResult result;
}

[Serializable]
public class ProjetResult
{
    /// <summary>
    /// Besides the saved details, the reply carries id_projet_parent and nb_variantes, which have
    /// no field in the save body.
    /// </summary>
    public string ville;
    public string CP;
    public string telephone;
    public string nom;
    public string societe;
    public int id_projet_parent;
    public int nb_variantes;
}

[Serializable]
public class ProjetStructure
{
    public ProjetResult result;
}

[Serializable]
public class GlobalesResult
{
    public bool bVolley;
    public bool bButBresilienGauche;
    public bool bButBresilienDroite;
    public int largeurButBresilienGauche;
    public int largeurButBresilienDroite;
    public bool bPareFilet;
    public int angleType;
    public int hauteurCadresDefaut0;
    public int hauteurCadresDefaut1;
    public int hauteurCadresDefaut2;
    public int hauteurCadresDefaut3;
    public bool bPanierBasketLateralGauche;
    public bool bPanierBasketLateralDroite;
    public int hauteurPanierBasketLateralGauche;
    public int hauteurPanierBasketLateralDroite;
    public int typeGrille;
    public int butGaucheRemplissageCoteGauche;
    public int butGaucheRemplissageCoteDroite;
    public int butDroiteRemplissageCoteGauche;
    public int butDroiteRemplissageCoteDroite;
    public int butGaucheRemplissageHaut;
    public int butGaucheRemplissageBas;
    public int butDroiteRemplissageHaut;
    public int butDroiteRemplissageBas;
    public bool bFiletToit;
    public int hauteurPareBallonDefaut0;
    public int hauteurPareBallonDefaut1;
    public int hauteurPareBallonDefaut2;
    public int hauteurPareBallonDefaut3;
    public bool bAnglesDansPalissade;
    public int hauteurPanierBasketGauche;
    public int hauteurPanierBasketDroite;
    public bool bPlatine;
    public bool bEntretoise;
    public int nbSave;
    public bool bPanierBasketPrincipalGauche;
    public bool bPanierBasketPrincipalDroite;
    public bool bGrillesButPrincipalGauche;
    public bool bGrillesButPrincipalDroite;
    public bool bPoteauxGalva;
}

[Serializable]
public class GlobalesStructure
{
    public GlobalesResult result;
}

[Serializable]
public class CouleursStructure
{
    public SaveDataCouleurs result;
}

[Serializable]
public class GrilleItem
{
    public int perso;
    public int palissadeFronton;
    public int taille;
    public int niveau;
    public int indice;
    public bool bPareFiletSet;
}

[Serializable]
public class GrillesStructure
{
    public List<GrilleItem> result;
}

[Serializable]
public class PoteauItem
{
    public bool bDouble;
    public int indice;
    public int palissadeFronton;
    public bool bPareBallon;
}

[Serializable]
public class PoteauxStructure
{
    public List<PoteauItem> result;
}

[Serializable]
public class AccessoiresStructure
{
    public List<SaveDataAccessoires> result;
}
