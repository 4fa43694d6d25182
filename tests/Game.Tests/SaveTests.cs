/*
 * Checks saving through SaveManager and the Save container, which is serialized with Json.NET.
 * TimerManager is a minimal BaseManager that stores one TimerState under its storage key.
 * RoundTrip mimics writing and reading a save file: BeforeWriting, serialize, deserialize, then
 * AfterReading.
 */
using LorvaTor;
using LorvaTor.Injection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SaveTests : EngineTest
	{
		class TimerManager : BaseManager
		{
			public TimerState timer;

			protected override void Load()
			{
				// A missing entry yields a fresh state marked new, and LoadComplete must follow so
				// that WhenLoaded callbacks run.
				timer = storage.Get<TimerState>(storageKey) ?? new TimerState { id = "new" };
				LoadComplete();
			}

			public override void Save()
			{
				storage.Set(storageKey, timer);
			}
		}

		/// <summary>
		/// With IgnoreSerializableAttribute off, [Serializable] types are written by their fields.
		/// </summary>
		static readonly JsonSerializerSettings file = new JsonSerializerSettings { ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = false } };

		static Save RoundTrip(Save save)
		{
			save.BeforeWriting();
			var read = JsonConvert.DeserializeObject<Save>(JsonConvert.SerializeObject(save, file), file);
			read.AfterReading();
			return read;
		}

		[Fact]
		public void ManagerStateSurvivesJsonRoundTrip()
		{
			var storage = new GameObject("Main").AddComponent<SaveManager>();
			Injector.Bind(storage);
			var manager = new GameObject("Timers").AddComponent<TimerManager>();
			manager.storageKey = "timers";
			Engine.Step();
			int loads = 0;
			// LoadSave loads the manager and runs the WhenLoaded callback once.
			manager.WhenLoaded(() => loads++);
			storage.LoadSave(new Save());
			Assert.True(manager.isLoaded);
			Assert.Equal(1, loads);

			manager.timer = new TimerState { id = "pack", total = 60 };
			manager.Save();
			storage.LoadSave(RoundTrip(storage.current));
			Assert.Equal("pack", manager.timer.id);
			Assert.Equal(60, manager.timer.total);

			// Clear brings back the fresh state that Load builds.
			manager.Clear();
			Assert.Equal("new", manager.timer.id);
		}

		[Fact]
		public void BinderReadsGameTypesAndCollectionsOnly()
		{
			var save = new Save();
			save.Set("list", new System.Collections.Generic.List<TimerState> { new TimerState { id = "a" } });
			save.Set("name", "x");
			save.Set("count", 3);
			var read = RoundTrip(save);
			Assert.Equal("a", read.Get<System.Collections.Generic.List<TimerState>>("list")[0].id);
			Assert.Equal("x", read.Get<string>("name"));
			Assert.Equal(3, read.Get<int>("count"));
			Assert.Null(read.Get<string>("missing"));

			var json = JsonConvert.SerializeObject(save, file);
			// The data entry is replaced with JSON that names a FileInfo through $type, and
			// AfterReading must reject it with a JsonException, because only game types and
			// collections are read.
			var forged = json.Substring(0, json.IndexOf("\"data\"")) + "\"data\":" + JsonConvert.ToString("{\"k\":{\"$type\":\"System.IO.FileInfo, System.IO.FileSystem\",\"OriginalPath\":\"x\"}}") + "}";
			Assert.ThrowsAny<JsonException>(() => JsonConvert.DeserializeObject<Save>(forged, file).AfterReading());
		}

	}
}
