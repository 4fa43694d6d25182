/*
 * Reduces rendering work by moving hub sections more than one page away from the current page
 * under a container with a disabled canvas, and moving them back as they come near. It follows the
 * snap scroller's start, change and stop events, plus a first pass once all sections have loaded.
 * Each section's home parent is remembered the first time the section is seen.
 */
using UnityEngine;
using System.Collections.Generic;
using LorvaTor;

namespace UI {

[RequireComponent(typeof(Hub))]
public class HubCulling : MonoBehaviour {
    [Tooltip("Container with disabled Canvas: to hide sections for culling")]
    public Transform offCanvas;

    Hub hub;

    /// <summary>
    /// A section is culled when its index differs from the centre by more than this value; a
    /// negative value turns culling off.
    /// </summary>
    int cullPadding = 1;
    int cullCenter = -1;

    Dictionary<HubSection, Transform> containerMap = new Dictionary<HubSection, Transform>();

    void Start() {
        hub = GetComponent<Hub>();
        hub.scrollSnap.onScrollStart.AddListener(OnScrollStart);
        hub.scrollSnap.OnChange.AddListener(OnPageChange);
        hub.scrollSnap.OnStop.AddListener(OnPageChangeStop);
        hub.WhenAllSectionLoaded(OnPageChangeStop);
    }

    void OnScrollStart() {
        CullSections(hub.currentSection.index);
    }

    void OnPageChange(int index) {
        // During a scroll, culling is only redone once the page drifts past the padding. For
        // example, with the centre at 2, page 3 keeps the current set and page 4 triggers a
        // recull.
        if ( Mathf.Abs(cullCenter - index) > cullPadding ) {
            CullSections(index);
        }
    }

    void OnPageChangeStop() {
        if ( ! enabled ) return;

        if ( hub.currentSection == null) return;
        CullSections(hub.currentSection.index);
    }

    void CullSections(int currentIndex = -1) {
        if ( ! enabled ) return;
        if ( cullPadding < 0 ) return; // no culling

        cullCenter = currentIndex;

        int diff;
        for(int i = 0; i < hub.container.childCount; i++) {
            HubSection section = hub.GetSectionByIndex(i);
            if ( section == null ) continue;

            diff = Mathf.Abs(currentIndex - i);

            Cull(section, diff > cullPadding);
        }
    }

    void Cull(HubSection section, bool cull) {
        if ( section.doNotCull ) return;

        // The parent is recorded on first sight, when the section still sits under its
        // placeholder, so later un-culling returns it there.
        if ( ! containerMap.ContainsKey(section) ) containerMap[section] = section.transform.parent;
        // Sections placed directly in the hub container are never moved, because reparenting them
        // would shift the child indices that GetSectionByIndex relies on.
        if ( containerMap[section] == hub.container ) return;

        Transform target = cull ? offCanvas : containerMap[section];
        if ( section.transform.parent != target ) section.transform.SetParent(target, false);
    }
}}
