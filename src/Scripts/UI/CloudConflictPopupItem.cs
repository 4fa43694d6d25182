/*
 * One side of a cloud save conflict popup, showing a save's description, model name, date, soft
 * and hard currency and stars. It has three looks: normal allows choosing, focus shows the
 * confirmation panel, and hide dims it to 30% and blocks choosing. Confirming runs callback before
 * raising onConfirm; the cancel button raises onCancel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
    public class CloudConflictPopupItem : MonoBehaviour
    {
        public enum ProviderSide { Left, Right }

        /// <summary>
        /// Without Serializable, Unity neither saves nor shows these events in the Inspector, so
        /// listeners are added from code.
        /// </summary>
        public class ItemEvent : UnityEvent<CloudConflictPopupItem> {}

        [Header("Layout")]
        public CanvasGroup group;
        public Text descriptionText;
        public Text modelNameText;
        public Text dateText;
        public Text softText;
        public Text hardText;
        public Text starsText;
        public Button chooseButton;
        public GameObject confirmation;
        public Button confirmButton;
        public Button cancelButton;

        [HideInInspector] public ProviderSide side;
        [HideInInspector] public string description;
        [HideInInspector] public string modelName;
        [HideInInspector] public string date;
        [HideInInspector] public int soft;
        [HideInInspector] public int hard;
        [HideInInspector] public int stars;
        public UnityAction callback;

        public ItemEvent onChoose = new ItemEvent();
        public ItemEvent onConfirm = new ItemEvent();
        public ItemEvent onCancel = new ItemEvent();

        void Awake(){
            chooseButton.onClick.AddListener(() => onChoose.Invoke(this));
            confirmButton.onClick.AddListener(Confirm);
            cancelButton.onClick.AddListener(() => onCancel.Invoke(this));
            // Starts in the normal look, so the confirmation panel stays hidden until SetFocus.
            SetNormal();
        }

        void Confirm(){
            if(callback != null) callback();
            onConfirm.Invoke(this);
        }

        /// <summary>
        /// Copies the public fields into the texts; the fields must be set first, since nothing
        /// else calls this.
        /// </summary>
        public void UpdateLayout(){
            descriptionText.text = description;
            modelNameText.text = modelName;
            dateText.text = date;
            softText.text = soft.ToString();
            hardText.text = hard.ToString();
            starsText.text = stars.ToString();
        }

        public void SetFocus(){
            SetState(1f, false, true);
        }

        public void SetHide(){
            SetState(0.3f, false, false);
        }

        public void SetNormal(){
            SetState(1f, true, false);
        }

        void SetState(float alpha, bool choosable, bool confirming){
            group.alpha = alpha;
            chooseButton.interactable = choosable;
            confirmation.SetActive(confirming);
        }
    }
}
