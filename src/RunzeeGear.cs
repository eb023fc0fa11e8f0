/*
 * Wraps a store VirtualGood and copies its ItemId; the other fields stay unset.
 */
using UnityEngine;
using Soomla.Store;

public class RunzeeGear
{
    string id_soomla;
    string name;
    string description;
    int upgradeLevel;

    VirtualGood soomVG;

    public RunzeeGear(VirtualGood newVG)
    {
        soomVG = newVG;
        id_soomla = soomVG.ItemId;
    }
}
