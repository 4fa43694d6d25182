/*
 * Holds a list of unit types as a ScriptableObject asset and looks them up by id, or filters out
 * locked and avoided ones, returning null or an empty list when nothing matches.
 */
using System.Collections.Generic;

namespace App {
	public class BaseUnitList<T> : UnityEngine.ScriptableObject where T : UnitType {
		public List<T> list;
		public T GetById(string id) {
			if (string.IsNullOrEmpty(id))
				return null;
			foreach(var data in list) {
				if (data.id == id)
					return data;
			}
			return null;
		}

		public List<T> GetUnlocked(List<T> avoid) {
			var result = new List<T>();
			foreach(var data in list) {
				if (data == null)
					continue;
				if (data.state.IsLocked())
					continue;

				// units in the avoid list are skipped
				if (avoid != null && avoid.Contains(data))
					continue;

				result.Add(data);
			}
			return result;
		}
	}
}
