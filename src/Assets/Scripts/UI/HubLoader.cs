/*
 * Keeps the hub locked while every empty HubSectionContainer under the hub container loads its
 * section. Once all of them have reported, it unlocks the hub, calls OnAllSectionsLoaded and
 * removes itself. Children that are plain HubSections get their index assigned directly here.
 */
using System.Collections.Generic;
using UnityEngine;
using LorvaTor;

namespace UI {
[RequireComponent(typeof(Hub))]
public class HubLoader : MonoBehaviour {
	Hub hub;
	List<HubSectionContainer> pendingSections = new List<HubSectionContainer>();

	void Start() {
		hub = GetComponent<Hub>();
		Load();
	}

	void Load() {
        hub.Lock();

		// Search sections pending to be loaded
        HubSection section;
        HubSectionContainer container;
        Transform child;
		int childs = hub.container.childCount;
        // This runs in step with i over every child, so each index matches the child position that
        // GetSectionByIndex uses.
        int index = 0;
		for(int i = 0; i < childs; i++)
		{
            child = hub.container.GetChild(i);
			container = child.GetComponent<HubSectionContainer>();
			if ( container != null ) {
                // Containers that already hold a section are not waited on.
                if ( container.section == null ) {
                    pendingSections.Add(container);
                    container.onSectionLoaded += OnSectionLoaded;
                }
            }
            else {
            	section = child.GetComponent<HubSection>();
            	if ( section != null ) section.index = index;
            }
            index ++;
		}
        // With nothing pending, loading completes at once with null arguments.
        if ( pendingSections.Count == 0 ) OnSectionLoaded(null, null);
	}

    void OnSectionLoaded(HubSectionContainer container, HubSection section) {
        // The null container from Load is not in the list, so only the count check matters in that
        // case.
        if ( pendingSections.Contains(container) ) pendingSections.Remove(container);
        if ( pendingSections.Count > 0 ) return;

        hub.Lock(false);

        hub.OnAllSectionsLoaded();

        // Removing the component ensures the completion path runs only once.
        Destroy(this);
    }
}}
