/*
 * Describes one costume: gender, model ID and uniqueness, asset-loader paths for model and
 * texture, name, server ID and its store VirtualGood. Each new instance takes the next value of a
 * shared static counter as its index, and resetIndex restarts numbering from zero.
 */
using UnityEngine;
using Soomla.Store;

public class RunzeeCostume
{
    /// <summary>
    /// Shared by all instances and raised once per construction, so indices run 0, 1, 2 in creation
    /// order.
    /// </summary>
    static int dyna_index = 0;
    int index;
    int gender = -1;
    int modelID = -1;
    bool uniqueModel = false;

    string modelPath = string.Empty;        // object path on asset loader
    string texturePath = string.Empty;        // object path on asset loader
    string name = string.Empty;

    string serverID = string.Empty;

    VirtualGood vg_Costume;

    public RunzeeCostume(int newGender, bool isUnique, int newID, string newModelPath, string newTexturePath, string newName, VirtualGood costumeGood, string newServerID)
    {
        index = dyna_index;
        gender = newGender;
        uniqueModel = isUnique;
        modelID = newID;
        modelPath = newModelPath;
        texturePath = newTexturePath;
        name = newName;
        vg_Costume = costumeGood;
        serverID = newServerID;
        ++dyna_index;
    }

    #region Getter/Setter
    public int getIndex() { return index; }
    public int getGender() { return gender; }
    public bool isModelUnique() { return uniqueModel; }
    public int getModelID() { return modelID; }
    public string getName() { return name; }
    public string getModelPath() { return modelPath; }
    public string getTexturePath() { return texturePath; }
    public VirtualGood getVirtualGood() { return vg_Costume; }
    public string getServerID() { return serverID; }
    #endregion

    /// <summary>
    /// Existing instances keep their indices; only costumes built afterwards restart from 0.
    /// </summary>
    public static void resetIndex(){ dyna_index = 0; }
}
