/*
 * One setting string stored under a one-byte key; Update replaces only the value and never the
 * key.
 */
using System.ComponentModel.DataAnnotations;

namespace Sellerix.Notification.Data.Models
{
	public class NotificationSetting
	{
		protected NotificationSetting() { }

		public NotificationSetting(byte key, string value)
		{
			Key = key;
			Value = value;
		}

		[Key]
		public byte Key { get; set; }

		public string Value { get; set; }

		public void Update(string value)
		{
			Value = value;
		}
	}
}
