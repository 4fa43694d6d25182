/*
 * Shows a short "no connection" notice and tests internet access. SpawnNoConnection instantiates a
 * callout under a container, optionally centered on screen, with an optional localized label. The
 * static current field allows one callout at a time: Awake sets it, and End clears it once the
 * fade-out finishes and the object is destroyed. IsConnected checks Unity's reachability flag,
 * then makes a synchronous HTTP request to a test page.
 */
namespace UI
{
    using UnityEngine;
    using UnityEngine.UI;

    using System.IO;
    using System.Net;

    using DG.Tweening;

    using App;
    using LorvaTor;


    public class ConnectionCallout : MonoBehaviour
    {

        const string WEBSITE_TEST = "http://www.google.com/";

        public CanvasGroup group;
        public Text textField;

        // Utilities

        static ConnectionCallout current = null;

        public static void SpawnNoConnection(ConnectionCallout prefab, Transform container, bool setToCenter = true, string label = "")
        {
            if(prefab == null || container == null) return;
            // While a callout is showing, new requests are ignored; current is cleared only when
            // that callout ends.
            if(current != null) return;
            ConnectionCallout callout = GameObject.Instantiate(prefab);
            // The second argument of SetParent is worldPositionStays. When centering, the position
            // is overwritten just below anyway.
            callout.transform.SetParent(container, setToCenter);
            if(setToCenter)
            {
                // Falls back to the center of a 1024x768 screen when Screen.width reports 0.
                float x = 1024/2;
                float y = 768/2;
                if(Screen.width != 0)
                {
                    x = Screen.width/2f;
                    y = Screen.height/2f;
                }
                callout.transform.position = new Vector3(x, y, 0);
            }
            if(!label.IsNullOrEmpty()) callout.textField.text = Localization.Localize(label);
        }

        public static bool IsConnected()
        {
            // NotReachable returns false without making a request; otherwise the result depends on
            // whether the test fetch returned any text.
            if(Application.internetReachability == NetworkReachability.NotReachable) return false;
            else return RunConnectionTest() != string.Empty;
        }

        private static string RunConnectionTest()
        {
            string HtmlText = string.Empty;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(WEBSITE_TEST);
            try
            {
                using(HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // Only status codes from 200 up to but not including 299 lead to reading the
                    // body; any other code leaves the result empty.
                    bool status = (int)response.StatusCode < 299 && (int)response.StatusCode >= 200;
                    if(status)
                    {
                        using(StreamReader reader = new StreamReader(response.GetResponseStream()))
                        {
                            // Reads at most 80 characters. Slots the read does not fill keep '\0'
                            // and are still appended, so any successful response yields an
                            // 80-character string.
                            char[] cs = new char[80];
                            reader.Read(cs, 0, cs.Length);
                            foreach(char ch in cs)
                            {
                                HtmlText +=ch;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception from creating or reading the response, including the WebException
                // that GetResponse throws for error statuses, gives an empty string, which
                // IsConnected treats as offline.
                return string.Empty;
            }
            return HtmlText;
        }

        // Core

        void Awake()
        {
            current = this;
            ShowAndHide();
        }

        void ShowAndHide()
        {
            // Alpha starts at 0 so the pop and the fade-in begin invisible.
            if(group != null) group.alpha = 0;
            float fInTime = 0.3f;
            float fWaitTime = 2.25f;
            float fOutTime = 1.25f;
            // Timeline on unscaled time: the callout pops and fades in over 0.3 s. The fade-out
            // starts after a 2.25 s delay and lasts 1.25 s, then End runs, about 3.5 s in all.
            Animations.pop.PopIn(group.transform, fInTime, 1, 0).SetUpdate(true);
            group.DOFade(1, fInTime).SetEase(Ease.InOutSine).SetUpdate(true);
            group.DOFade(0, fOutTime).SetEase(Ease.InOutSine).SetDelay(fWaitTime).SetUpdate(true).OnComplete(End);
        }

        private void End()
        {
            current = null;
            GameObject.Destroy(gameObject);
        }

    }

}
