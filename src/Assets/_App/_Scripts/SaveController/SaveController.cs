/*
 * Loads the save from every available SaveProvider under this object, then either loads the single
 * save they agree on or lets the player pick between two differing saves in a conflict popup.
 * Start injects dependencies, hooks Write to the SaveManager's update event and calls VerifySave;
 * Update then waits until every registered provider is initialized before starting Read. OnRead
 * collects one answer per enabled provider, and Resolve compares them and calls Load. Load hands
 * the save to the SaveManager, writes it back to all enabled providers and raises onInitialized
 * the first time. The reading flag keeps Write from sending anything to the providers while their
 * saves are still being collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LorvaTor;
using LorvaTor.Injection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UI;
using UnityEngine;
using UnityEngine.Events;

namespace App
{
    /// <summary>
    /// Reads the save through the available providers, hands it to the SaveManager and writes it back on updates
    /// </summary>
    public class SaveController : MonoBehaviour
    {
        public const string SAVE_KEY = "save";

        /// <summary>
        /// Key passed to each provider on both read and write; it defaults to SAVE_KEY and can be
        /// changed in the inspector.
        /// </summary>
        public string saveKey = SAVE_KEY;

        [ReadOnly]
        public bool initialized;

        [NonSerialized]
        public UnityEvent onInitialized = new UnityEvent();

        [Inject(false)]
        private SaveManager saveManager;

        [Inject(false)]
        private Scenes scenes;

        /// <summary>
        /// Filled by VerifySave, which adds each provider at most once and never removes one.
        /// </summary>
        private List<SaveProvider> providers = new List<SaveProvider>();
        /// <summary>
        /// Answers of the current read by provider; a null value means the provider answered but
        /// its bytes did not decode.
        /// </summary>
        private Dictionary<SaveProvider, byte[]> reads = new Dictionary<SaveProvider, byte[]>();
        private bool reading;
        private bool readPending;

        /// <summary>
        /// The same settings are used by Decode and Write so the written and read JSON match; with
        /// IgnoreSerializableAttribute false, Json.NET serializes types marked [Serializable] by
        /// their fields.
        /// </summary>
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = false }
        };

        private void Start()
        {
            Injector.Inject(this);
            // Write is hooked before any save exists; it returns early while saveManager.current
            // is null or a read is in progress.
            saveManager.onSaveUpdated.AddListener(Write);
            VerifySave();
        }

        private void Update()
        {
            // With no providers at all, All is true, so Read runs with nothing enabled and a new
            // Save is loaded.
            if (readPending && providers.All(p => p.IsInitialized()))
            {
                readPending = false;
                Read();
            }
        }

        /// <summary>
        /// Runs the action at once if a save was already loaded, otherwise on the first Load.
        /// </summary>
        public void WhenInitialized(UnityAction action)
        {
            if (initialized)
                action();
            else
                onInitialized.AddListener(action);
        }

        /// <summary>
        /// Can be called again to pick up providers that became available; ones already registered
        /// are skipped and each call schedules a fresh read.
        /// </summary>
        public void VerifySave()
        {
            foreach (var provider in gameObject.GetComponentsInChildren<SaveProvider>())
            {
                if (providers.Contains(provider) || !provider.IsAvailable())
                    continue;
                providers.Add(provider);
                provider.Init();
            }
            readPending = true;
        }

        private void Read()
        {
            var enabled = providers.Where(p => p.enabled).ToList();
            reads.Clear();
            // With no enabled provider there is no callback to wait for, so Resolve runs at once
            // on empty reads and loads a new Save.
            reading = enabled.Count > 0;
            foreach (var provider in enabled)
            {
                provider.ReadSave(saveKey, OnRead);
            }
            if (enabled.Count == 0)
                Resolve();
        }

        private void OnRead(SaveProvider provider, byte[] bytes)
        {
            // Callbacks that arrive after Resolve, or outside a read, are dropped.
            if (!reading)
                return;
            reads[provider] = Decode(bytes) != null ? bytes : null;
            // A second answer from the same provider overwrites its entry without raising the
            // count. The enabled count is taken again on each callback, e.g. two enabled
            // providers: the first answer gives 1 of 2, the second gives 2 and resolves.
            if (reads.Count == providers.Count(p => p.enabled))
                Resolve();
        }

        private void Resolve()
        {
            reading = false;
            // Providers whose bytes decoded, kept in registration order; other is the first one
            // whose bytes differ byte for byte from found[0].
            var found = providers.Where(p => reads.ContainsKey(p) && reads[p] != null).ToList();
            var other = found.FirstOrDefault(p => !reads[p].SequenceEqual(reads[found[0]]));

            // Reached when all found saves are identical or only one decoded; when none decoded, a
            // new Save is loaded.
            if (other == null)
            {
                Load(found.Count > 0 ? Decode(reads[found[0]]) : new Save());
                return;
            }

            // Only found[0] and the first differing provider are offered; picking a side loads
            // that side's bytes.
            var first = found[0];
            var firstBytes = reads[first];
            var otherBytes = reads[other];
            CloudConflictPopup.ShowConfirmPopup(scenes, popup =>
            {
                SetItem(popup, CloudConflictPopupItem.ProviderSide.Left, first, firstBytes);
                SetItem(popup, CloudConflictPopupItem.ProviderSide.Right, other, otherBytes);
            });
        }

        private void SetItem(CloudConflictPopup popup, CloudConflictPopupItem.ProviderSide side, SaveProvider provider, byte[] bytes)
        {
            var save = Decode(bytes);
            // The save's JSON carries a "data" property holding a JSON string, parsed again here;
            // a missing one gives "{}" and so zero counts.
            var data = JToken.Parse(JObject.Parse(Encoding.UTF8.GetString(bytes)).Value<string>("data") ?? "{}");
            // saved is read as ticks and shown in the current culture's general short date and
            // time format.
            popup.SetItem(side, provider.description, save.deviceModel, new DateTime(save.saved).ToString("g"),
                Count(data, "soft"), Count(data, "hard"), Count(data, "stars"), () => Load(Decode(bytes)));
        }

        /// <summary>
        /// "$.." searches at any depth, e.g. {"a":{"soft":5},"b":{"soft":3}} gives 8 for "soft";
        /// tokens that are not integers are skipped.
        /// </summary>
        private static int Count(JToken data, string name)
        {
            return data.SelectTokens("$.." + name).Where(t => t.Type == JTokenType.Integer).Sum(t => (int)t);
        }

        private void Load(Save save)
        {
            saveManager.LoadSave(save);
            // Writing right after loading copies the chosen save to every enabled provider,
            // replacing the rejected side of a conflict; reading is already false here.
            Write();

            if (!initialized)
            {
                initialized = true;
                onInitialized.Invoke();
            }
        }

        private void Write()
        {
            if (saveManager.current == null || reading)
                return;

            // Paired with AfterReading in Decode.
            saveManager.current.BeforeWriting();
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(saveManager.current, settings));
            foreach (var provider in providers.Where(p => p.enabled))
            {
                provider.WriteSave(saveKey, bytes);
            }
        }

        private static Save Decode(byte[] bytes)
        {
            // Returns null for null bytes or any failure while parsing or in AfterReading, after
            // logging the error.
            if (bytes == null)
                return null;
            try
            {
                var save = JsonConvert.DeserializeObject<Save>(Encoding.UTF8.GetString(bytes), settings);
                save.AfterReading();
                return save;
            }
            catch (Exception e)
            {
                Debug.LogError("SaveController : can't read the save: " + e.Message);
                return null;
            }
        }
    }
}
