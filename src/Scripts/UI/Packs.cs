/*
 * Hub section built around a pack list. When a list is assigned, Awake subscribes NotificationAdd
 * to the list's onNotificationAdd event. GetBestPackItem walks the items from last to first and
 * returns the first active one, or null if none is active.
 */
using I2.Loc;
using LorvaTor;
using LorvaTor.UI;
using App;

namespace UI
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Events;

	public class Packs : HubSection
	{
		public const int SECTION_INDEX		= 1;

		[Header("Packs")]
		public PackList					list;

		protected override void Awake()
		{
			base.Awake();

			if(this.list != null)
			{
				this.list.onNotificationAdd.AddListener(NotificationAdd);
			}
		}

		public PackListItem GetBestPackItem()
		{
			PackListItem best			= null;

			for(int i = this.list.items.Count; i-- > 0;)
			{
				PackListItem item		= this.list.items[i];
				if(item.gameObject.activeSelf == true)
				{
					best				= item;
					break;
				}
			}

			return best;
		}
	}
}
