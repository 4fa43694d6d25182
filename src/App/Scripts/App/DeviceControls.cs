/*
 * Turns an Escape key press into scene navigation. While sceneControllerActions is true, it asks
 * the injected Scenes for the last loaded scene. A controller named HubScene switches to the Title
 * scene, any other controller gets Escape(), and onEscape fires afterwards.
 */
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace App {
  public class DeviceControls : MonoBehaviour {
    public UnityEvent onEscape = new UnityEvent();
    [LorvaTor.Injection.Inject(false)]
    private Scenes scenes;
    [ReadOnly]
    public bool sceneControllerActions = true;

    private void Start() {
      LorvaTor.Injection.Injector.Inject(this);
    }

    private void Update() {
      if (!Input.anyKeyDown) {
        return;
      }

      if (Input.GetKeyDown(KeyCode.Escape) && sceneControllerActions) {
        // App went back or exit
        SceneResult current = scenes.GetLastLoaded();

        // A missing scene result or controller ends the frame before onEscape fires.
        if (current == null) {
          return;
        }

        SceneController controller = current.controller;

        if (controller == null) {
          return;
        }

        if (controller.name == "HubScene") {
          scenes.Change("Title");
        }
        else {
          controller.Escape();
        }

        onEscape.Invoke();
      }
    }
  }
}
