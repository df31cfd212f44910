/*
 * Static helpers for a Unity UI: spotting a tap that lands outside the UI, formatting durations,
 * times and large numbers as short localized text, sizing grid-backed scroll content to its item
 * count, and unpacking gzip-compressed UTF-8 text. The helpers are independent of each other.
 * Unzip uses CopyTo to drain the decompression stream. The double overloads of FormatTime and
 * ShortNum pass through to the TimeSpan and double versions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.IO.Compression;
using System.Text;

namespace drataVio.core
{
  public static class Utilities
  {
		/// <summary>
		/// True only when exactly one touch ended this frame, no UI object is selected in the event
		/// system, and the raycast finds no UI under the pointer.
		/// </summary>
		public static bool IsNonUIClick () {
			return Input.touchCount == 1 
				&& Input.GetTouch(0).phase == TouchPhase.Ended
				&& !EventSystem.current.currentSelectedGameObject 
				&& !IsPointerOverUIObject();
		}

		/// <summary>
		/// Raycasts through every UI raycaster at the mouse position; a hit on any object counts as
		/// being over UI.
		/// </summary>
		public static bool IsPointerOverUIObject() {
			PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
			eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			List<RaycastResult> results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
			return results.Count > 0;
		}

		/// <summary>
		/// Shows the two largest units. 90 s gives "01m 30s", 3700 s gives "01h 01m", and 2 d 3 h
		/// gives "02d 03h". From 100 days on, only whole days are shown, as "150d".
		/// </summary>
		public static string FormatTime(TimeSpan ts) {
			if (ts.TotalSeconds <= 0) {
				return "00m 00s";
			}

			if (ts.Days >= 100) {
				return string.Format("{0}d", ts.Days);
			}
			if (ts.Days >= 1) {
				return string.Format("{0:00}d {1:00}h", ts.Days, ts.Hours);
			}
			if (ts.Hours >= 1) {
				return string.Format("{0:00}h {1:00}m", ts.Hours, ts.Minutes);
			}

			return string.Format("{0:00}m {1:00}s", ts.Minutes, ts.Seconds);
		}

		public static string FormatTime(this double seconds) {
			if (seconds <= 0) {
				return "00m 00s";
			}

			TimeSpan ts = TimeSpan.FromSeconds(seconds);
			return FormatTime(ts);
		}

		/// <summary>
		/// Uses the culture's short time ("t") and short date-time ("g") patterns; only today and
		/// yesterday get a localized word before the time.
		/// </summary>
		public static string GetNaturalTime(DateTime dt) {
			string shortTime = dt.ToString("t");
			if (dt.Date == DateTime.Today) {
				return Models.i18n.Get("today") + " " + shortTime;
			}
			if (dt.Date == (DateTime.Today.Date - TimeSpan.FromDays(1))) {
				return Models.i18n.Get("yesterday") + " " + shortTime;
			}
			return dt.ToString("g");
		}

		/// <summary>
		/// Below 1000 the number is printed rounded with "N0". Above that it is scaled into
		/// thousands, millions or billions and cut, not rounded, to 2, 1 or 0 decimals: 12345
		/// scales to 12.345 and prints as "12.3" plus the thousand suffix. A "+" is added only when
		/// signed is set and num is positive.
		/// </summary>
		public static string ShortNum(this double num, bool signed = false) {
			double absValue = Math.Abs(num);
			if (absValue < 1000) {
				string sign = (num > 0) ? "+" : string.Empty;
				return ((signed) ? sign : string.Empty) + num.ToString("N0");
			}

			// This keeps the sign of num; the bands below compare its size and cut digits toward
			// zero, so -12345 gives "-12.3" as 12345 gives "12.3".
			double scaled = num;
			string suffix;
			if (absValue < 1000000) { 
				scaled *= 1e-3;
				suffix = Models.i18n.Get("shortNum_thousand");
			}
			else if (absValue < 1e9) { 
				scaled *= 1e-6;
				suffix = Models.i18n.Get("shortNum_million");
			}
			else {
				scaled *= 1e-9;
				suffix = Models.i18n.Get("shortNum_billion");
			}

			string shortNum;
			if (Math.Abs(scaled) < 10) {
				shortNum = string.Format("{0:F2}{1}", Math.Truncate(scaled * 100) / 100, suffix);
			}
			else if (Math.Abs(scaled) < 100) {
				shortNum = string.Format("{0:F1}{1}", Math.Truncate(scaled * 10) / 10, suffix);
			}
			else {
				shortNum = string.Format("{0:F0}{1}", Math.Truncate(scaled), suffix);
			}

			return signed ? (num > 0 ? "+" : string.Empty) + shortNum : shortNum;
		}

		public static string ShortNum(this int num, bool signed = false) {
			return ShortNum((double)num, signed);
		}

		/// <summary>
		/// Height is n cells plus n - 1 gaps: 3 items with cell 100 and spacing 10 give 320. An
		/// empty collection returns 0 and leaves the transform untouched.
		/// </summary>
		public static float UpdateScrollableHeight<T>(this LayoutGroup scrollable, ICollection<T> items) {
			if (items.Count == 0) {
				return 0;
			}

			GridLayoutGroup grid = scrollable as GridLayoutGroup;
			float height = items.Count * grid.cellSize.y + (items.Count - 1) * grid.spacing.y;

			RectTransform rect = scrollable.transform as RectTransform;
			rect.sizeDelta = new Vector2(rect.rect.width, height);
			rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -rect.rect.height * 0.5f);

			return height;
		}

		public static float UpdateScrollableWidth<T>(this LayoutGroup scrollable, ICollection<T> items) {
			if (items.Count == 0) {
				return 0;
			}

			GridLayoutGroup grid = scrollable as GridLayoutGroup;
			float width = items.Count * grid.cellSize.x + (items.Count - 1) * grid.spacing.x;

			RectTransform rect = scrollable.transform as RectTransform;
			rect.sizeDelta = new Vector2(width, rect.rect.height);
			rect.anchoredPosition = new Vector2(rect.rect.width * 0.5f, rect.anchoredPosition.y);

			return width;
		}

        /// <summary>
        /// Writes only the count each Read returns, since a read may fill the 16 KB buffer only
        /// partly; a Read of 0 ends the loop.
        /// </summary>
        public static void CopyTo(Stream src, Stream dest) {
            byte[] bytes = new byte[16384];

            int cnt;

            while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0) {
                dest.Write(bytes, 0, cnt);
            }
        }

        /// <summary>
        /// The output size given is only a starting capacity; the stream grows as decompressed
        /// bytes are written.
        /// </summary>
        public static string Unzip(byte[] bytes) {
            using(var msi = new MemoryStream(bytes))
            using(var gs = new GZipStream(msi, CompressionMode.Decompress))
            using(var mso = new MemoryStream(Math.Max(bytes.Length, 16384)))
            {
                CopyTo(gs, mso);

                return Encoding.UTF8.GetString(mso.ToArray());
            }
        }
	}
}
