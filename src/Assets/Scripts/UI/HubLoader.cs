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
        int index = 0;
		for(int i = 0; i < childs; i++)
		{
            child = hub.container.GetChild(i);
			container = child.GetComponent<HubSectionContainer>();
			if ( container != null ) {
                if ( container.section == null ) {
                    pendingSections.Add(container);
                    container.onSectionLoaded += OnSectionLoaded;
                } else {
                    OnSectionLoaded(container, container.section);
                }
            }
            else {
            	section = child.GetComponent<HubSection>();
            	if ( section != null ) section.index = index;
            }
            index ++;
		}
	}

    void OnSectionLoaded(HubSectionContainer container, HubSection section) {
        if ( pendingSections.Contains(container) ) pendingSections.Remove(container);

        hub.Lock(false);

        if ( pendingSections.Count == 0 ) hub.OnAllSectionsLoaded();

        Destroy(this);
    }
}}
