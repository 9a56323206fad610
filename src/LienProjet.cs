/*
 * JSON target for JsonUtility that carries a project id, a parent id and a code.
 */
using System;

[Serializable]
public class LienProjet
{
    public int id_projet;
    public int id_parent;
    public string code;
}
