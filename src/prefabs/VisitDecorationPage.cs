/*
 * Lists the wares a town decoration offers to a visiting user, one VisitDecorationWare row per key
 * of the decoration's wares map, under a title built from the decoration's name. Init must run
 * before the title is read, and the row pool is created on the first Init and kept for later
 * calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using drataVio.models;
using static drataVio.models.Constants;
using drataVio.models.profiles;
using drataVio.core;

namespace prefabs
{
	public class VisitDecorationPage : Page
	{
		public VisitDecorationWare warePrefab;
		public GameObject container;

		private IUserProfileable _user;
		private TownDecoration _decoration;
		private GOPool<VisitDecorationWare> _decorationWares;

		public override string GetTitle() {
			return Models.i18n.Get("visitorList",
				"name", _decoration.GetName());
		}

		public void Init(IUserProfileable user, TownDecoration decoration)
		{
			if (_decorationWares == null)
				_decorationWares = GOPool.Create(warePrefab);

			_user = user;
			_decoration = decoration;

			// Adjust size of dialog because some wares might not be available
			var rt = transform as RectTransform;
			// Height is 400 per ware plus 10; for example, three wares give 1210.
			rt.sizeDelta = new Vector2(rt.sizeDelta.x, 400 * decoration.wares.Count + 10);

			// Display available wares for purchase
			_decorationWares.Mark();
			foreach (var wareType in decoration.wares.Keys)
				_decorationWares.AddTo(container).Init(_user, _decoration, wareType);
			_decorationWares.Trim();
		}
	}
}
