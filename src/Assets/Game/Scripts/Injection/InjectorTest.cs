/*
 * Exercises Injector. After the three binds, Inject sets myInt to 666, sets myString and myString3
 * to "superstring" by type and sets myString2 to "superstring222" by name, and leaves myString4
 * null with a logged error.
 */
using LorvaTor.Injection;
using UnityEngine;

public class InjectorTest : MonoBehaviour {
    [Inject]
    private int myInt;
    [Inject]
    private string myString;
    [Inject("myString2")]
    private string myString2;
    [Inject]
    private string myString3;
    [Inject("myString4")]
    private string myString4;

    private void Start() {
        Injector.Bind(666);
        Injector.Bind("superstring");
        Injector.Bind("superstring222", "myString2");
        Injector.Inject(this);
        Debug.Log(myInt);
        Debug.Log(myString);
        Debug.Log(myString2);
        Debug.Log(myString3);
        Debug.Log(myString4);
    }

    private void Update() {
    }
}
