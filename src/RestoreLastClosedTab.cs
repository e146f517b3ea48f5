using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Attach this script to each panel that requires to return to the last opened tab
/// </summary>
public class RestoreLastClosedTab : MonoBehaviour
{
    /// <summary>
    /// Cache key; panels that share an id share one saved tab.
    /// </summary>
    public PanelContainer.ContainerID _panelID;

    //NGUI tab component
    public UITabGroup _tabGroup;

    //dictionary storing last closed tab per panel
    public static Dictionary<PanelContainer.ContainerID, int> _cachedTabDictionary = new Dictionary<PanelContainer.ContainerID, int>();

    //on closing panel
    void OnDestroy()
    {
        // -1 means there is nothing to save, and the cache keeps its earlier value.
        int tabIndex = -1;
        switch (_panelID)
        {
            case PanelContainer.ContainerID.TOPLISTS:

                TopLists topListsCmp = GetComponent<TopLists>();
                if (topListsCmp)
                {
                    tabIndex = (int)topListsCmp.SelectedCategory;
                }
                break;

            case PanelContainer.ContainerID.RECEIVE_GIFT:
                GiftPopUp pickGiftCmp = GetComponent<GiftPopUp>();
                if (pickGiftCmp && pickGiftCmp._gift)
                {
                    // For gifts the saved index is the position of the gift's building among the
                    // gift barrels in AllInstances. It is correct only if that order stays the
                    // same until the panel is restored.
                    List<Building> buildingList = Building.AllInstances.Where(x => x.buildingType == eBuildingType.GIFT_BARREL).ToList();
                    if (buildingList != null)
                    {
                        for (int i = 0; i < buildingList.Count; i++)
                        {
                            if (buildingList[i] == pickGiftCmp._gift.m_Building)
                            {
                                tabIndex = i;
                                break;
                            }
                        }
                    }
                }
                break;

            default:
                //basic tab setup - store the index of last active tab
                if (_tabGroup)
                {
                    // IndexOf returns -1 when no tab is selected, so nothing is stored.
                    tabIndex = _tabGroup.Tabs.IndexOf(_tabGroup.Selected);
                }
                break;
        }

        if (tabIndex != -1)
        {
            //save the selected tab index
            if (_cachedTabDictionary.ContainsKey(_panelID))
            {
                _cachedTabDictionary[_panelID] = tabIndex;
            }
            else
            {
                _cachedTabDictionary.Add(_panelID, tabIndex);
            }
        }
    }
    //select the corresponding tab
    public void RestorePreviousTab()
    {
        int tabIndex = -1;
        //fetch the cached tab index
        if (_cachedTabDictionary.ContainsKey(_panelID))
        {
            tabIndex = _cachedTabDictionary[_panelID];
        }

        if (tabIndex != -1)
        {
            switch (_panelID)
            {
                case PanelContainer.ContainerID.SOCIAL_HUB:
                    SetTabActive(tabIndex);

                    // Tab 2 of the social hub also needs its search panel restored.
                    if (tabIndex == 2 && SocialHubMenu.Instance)
                    {
                        SocialHubMenu.Instance._searchPanel.Restore();
                    }
                    break;

                case PanelContainer.ContainerID.RECEIVE_GIFT:

                    //iterate through 'gift barrel' list and open the corresponding building's gift barrel GUI
                    List<Building> buildingList = Building.AllInstances.Where(x => x.buildingType == eBuildingType.GIFT_BARREL).ToList();
                    // The saved position may be stale if barrels have been added or removed since;
                    // the count check only prevents an out of range index.
                    if (buildingList != null && buildingList.Count > tabIndex)
                    {
                        // Assumes every GIFT_BARREL building is a BuildingGiftBarrel; a different
                        // type would make this cast throw.
                        BuildingGiftBarrel barrelBuilding = (BuildingGiftBarrel)buildingList[tabIndex];
                        if (barrelBuilding && barrelBuilding.m_GiftBarrel)
                        {
                            barrelBuilding.m_GiftBarrel.BeginCollect(null);
                        }
                    }
                    break;

                case PanelContainer.ContainerID.TOPLISTS:

                    TopLists topListsCmp = GetComponent<TopLists>();
                    if (topListsCmp)
                    {
                        topListsCmp.LoadData((TopLists.TopListType)tabIndex);
                    }
                    break;

                default:
                    //basic tab setup - reselect the last active tab
                    SetTabActive(tabIndex);
                    break;
            }
        }
        else
        {
            //case there is no cache for this panel, fallback to basic behaviour of reopening into a specific tab
            GUIManager.Instance.HideCurrentInGamePanelImmediate();
        }
    }

    public void SetTabActive(int activeTab)
    {
        if (_tabGroup && _tabGroup.Tabs.Count > activeTab && activeTab >= 0)
        {
            _tabGroup.Select(_tabGroup.Tabs[activeTab]);
        }
    }
}
