/*
 * Builds a scrolling credits list from four localized strings at Awake, then scrolls it up
 * linearly for duration seconds once the popup finishes showing, and closes the popup.
 * SpawnElements turns each string into an optional logo, a title or entry per line, and a
 * separator. SpawnElement instantiates each one under the container and adds its height to
 * totalSize, which Awake then applies as the container height.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class Credits: BasePopupScene
    {
        public const string SCENE = "Credits";

        [Header("Layout")]
        public ScrollRect scrollRect;
        public RectTransform scrollContainer;

        [Header("Prefabs")]
        public LayoutElement entryPrefab;
        public LayoutElement titlePrefab;
        public LayoutElement lorvaTorPrefab;
        public LayoutElement lorlelioPrefab;
        public LayoutElement separatorPrefab;

        private string sweetTeam;
        private string sourExecutive;
        private string extremeThanks;
        private string lorlelio;

        /// <summary>
        /// Running sum of minHeight plus the VerticalLayoutGroup spacing for every spawned element,
        /// logos and separators included.
        /// </summary>
        private float totalSize;

        [Header("Settings")]
        public float duration = 15;

        protected override void Awake()
        {
            base.Awake();

            sweetTeam = App.Localization.Localize("Credits/sweetTeam");
            sourExecutive = App.Localization.Localize("Credits/sourExecutive");
            extremeThanks = App.Localization.Localize("Credits/extremeThanks");
            lorlelio = App.Localization.Localize("Credits/lorlelio");

            entryPrefab.gameObject.SetActive(false);
            titlePrefab.gameObject.SetActive(false);
            lorvaTorPrefab.gameObject.SetActive(false);
            lorlelioPrefab.gameObject.SetActive(false);

            SpawnElements(sweetTeam, lorvaTorPrefab, true);
            SpawnElements(sourExecutive, null, true);
            SpawnElements(extremeThanks, null, true);
            SpawnElements(lorlelio, lorlelioPrefab, false);

            scrollContainer.sizeDelta = new Vector2(scrollContainer.sizeDelta.x, totalSize);
            // Kept hidden until OnShowComplete so the list does not appear before its scroll
            // starts.
            scrollContainer.gameObject.SetActive(false);
        }

        protected override void OnShowComplete()
        {
            base.OnShowComplete();

            scrollContainer.gameObject.SetActive(true);
            // Starts the list one popup-height below its anchor and tweens it to one list-height
            // above. For example, a 768-high popup and a 2000-high list move from y -768 to y
            // 2000.
            scrollContainer.anchoredPosition = Vector2.down * GetComponent<RectTransform>().sizeDelta.y;

            scrollContainer.DOAnchorPos(Vector2.up * scrollContainer.sizeDelta.y, duration).SetEase(Ease.Linear).OnComplete(Close);
        }

        private void SpawnElements(string text, LayoutElement logo, bool hasATitle)
        {
            if (logo != null)
            {
                SpawnElement(logo);
            }

            // The verbatim literal splits on a backslash followed by n, not on a newline
            // character, and empty pieces are dropped.
            foreach (var line in text.Split(new [] {@"\n"}, System.StringSplitOptions.RemoveEmptyEntries))
            {
                LayoutElement le = null;

                if (hasATitle)
                {
                    le = SpawnElement(titlePrefab);
                }
                else
                {
                    le = SpawnElement(entryPrefab);
                }

                le.GetComponent<Text>().text = line;

                // Only the first line of a block uses the title prefab; later lines use the entry
                // prefab.
                hasATitle = false;
            }

            SpawnElement(separatorPrefab);
        }

        private LayoutElement SpawnElement(LayoutElement prefab)
        {
            var le = Instantiate(prefab.gameObject).GetComponent<LayoutElement>();

            le.transform.SetParent(scrollContainer, false);
            le.gameObject.SetActive(true);

            totalSize += le.minHeight + scrollContainer.GetComponent<VerticalLayoutGroup>().spacing;

            return le;
        }
    }
}
