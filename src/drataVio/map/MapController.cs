/*
 * Drives the world map view: it colors each region by the user's current iteration, turns touch
 * raycasts into pages, dialogs or camera states, and moves transport icons along their paths.
 * Model changes arrive through ChangeEventSource handlers registered in OnEnable. Subscribing
 * replays data that is already loaded, so UpdateRegions runs as soon as user data exists. The
 * nested DefaultState, IterationState and GroupWarState are entered through Transitions, and they
 * show or hide the sector overlays and the region marker on enter and leave. _iterationRegionShown
 * and _groupWarRegionShown record which overlay is open, so model changes repaint only the visible
 * sectors.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.map;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.tutorial;
using prefabs;
using scene;
using scene.ui;
using scene.transitions;

namespace drataVio.map {

   /// <summary>
   /// Shared palette that RegionController and UserRegionController read to paint regions and
   /// sectors; some entries hold identical values.
   /// </summary>
   public static class MapColors {
      public static readonly Color defaultRegion = new Color32(0x2B, 0xB8, 0x2C, 0x01);
      public static readonly Color currentRegion = new Color32(0x62, 0xD3, 0xFF, 0x01);
      public static readonly Color conqueredRegion = new Color32(0x24, 0x91, 0xD2, 0x01);
      public static readonly Color groupWarRegion = new Color32(0xDE, 0x88, 0x00, 0x01);
      public static readonly Color userRegion = new Color32(0x24, 0x91, 0xD2, 0x01);

      public static readonly Color outpostRegion = new Color32(0x1E, 0x82, 0x1E, 0x01);
      public static readonly Color conqueredOutpostRegion = new Color32(0x14, 0x64, 0x96, 0x01);

      public static readonly Color freeSector = new Color32(0x9D, 0x9D, 0x9D, 0x01);
      public static readonly Color battledSector = new Color32(0x34, 0xE5, 0x7E, 0x01);
      public static readonly Color conqueredSector = new Color32(0x24, 0x91, 0xD2, 0x01);

      public static readonly Color conqueredByMe = new Color32(0x62, 0xD3, 0xFF, 0x01);
      public static readonly Color conqueredByGroup = new Color32(0x24, 0x91, 0xD2, 0x01);
      public static readonly Color conqueredByOpponent = new Color32(0xC3, 0x5F, 0x5F, 0x01);

      public static readonly Color happeningDefault = new Color32(0x60, 0x60, 0x60, 0x01);
      public static readonly Color happeningWarmup = new Color32(0xA4, 0x88, 0x00, 0x01);
      public static readonly Color happeningActive = new Color32(0xC3, 0x5F, 0x5F, 0x01);
      public static readonly Color happeningCooldown = new Color32(0x2D, 0x2D, 0x2D, 0x01);

      public static readonly Color challengeRegion = new Color32(0xC3, 0x5F, 0x5F, 0xFF);
   }

   public class MapController : AView {

      public HappeningRegionController happeningRegion;
      public GroupWarRegionController groupWarRegion;
      public ChallengeRegionController challengeRegion;
      public UserRegionController userRegion;
      public MapCameraController camera;
      public RegionDetails regionMarker;
      public SectorDetails sectorDetails;
      /// <summary>
      /// Every region on the map; UpdateRegions gives each one a display mode and picks the one
      /// whose regionID equals the user's iteration.
      /// </summary>
      public RegionController[] regions;
      /// <summary>
      /// Path tweens keyed by outpost ID. DoInit parses each object's name as an int, so a
      /// non-numeric name throws FormatException and two equal names make ToDictionary throw.
      /// </summary>
      public vTween[] transportPaths;
      /// <summary>
      /// Loaded-cargo icons keyed by object name, which must match a transport's wareType;
      /// transportIconsEmpty holds the empty-return icons under the same names.
      /// </summary>
      public GameObject[] transportIcons;
      public GameObject[] transportIconsEmpty;
      public GameObject[] transportPathDisplay;

      Dictionary<int, vTween> _transportPaths;
      Dictionary<string, GameObject> _transportIcons;
      Dictionary<string, GameObject> _transportIconsEmpty;
      Dictionary<int, GameObject> _transportPathDisplays;
      /// <summary>
      /// Region whose regionID equals Models.user.iteration, or null when none matches; tapping it
      /// enters IterationState, and sector taps resolve against its sectors.
      /// </summary>
      RegionController _iterationRegion;
      bool _iterationRegionShown;
      bool _groupWarRegionShown;
      /// <summary>
      /// Time.time of the last PlaceTransports call, used to limit transport placement to about
      /// once per second.
      /// </summary>
      float _lastTransportUpdate;

      /// <summary>
      /// Builds the lookup tables before any transport placement reads them.
      /// </summary>
      protected override void DoInit () {
         _transportPaths = transportPaths.ToDictionary(v => int.Parse(v.name), v => v);
         _transportIcons = transportIcons.ToDictionary(v => v.name, v => v);
         _transportIconsEmpty = transportIconsEmpty.ToDictionary(v => v.name, v => v);
         _transportPathDisplays = transportPathDisplay.ToDictionary(v => int.Parse(v.name), v => v);

         camera.SetState(MapCameraController.STATE_DEFAULT);
      }

      /// <summary>
      /// Subscribing replays data that is already loaded, so OnUserChanged and UpdateRegions can
      /// run inside this method.
      /// </summary>
      void OnEnable () {
         ChangeEventSource<Map>.Changed += OnMapChanged;
         ChangeEventSource<Group>.Changed += OnGroupChanged;
         ChangeEventSource<User>.Changed += OnUserChanged;

         // show map tutorial
         UiController.overlay
            .AddTutorialStep(Tutorial.MapStep())
            .AddTutorialStep(Tutorial.VictoryStep())
            .Show();
      }

      /// <summary>
      /// Removes the same handlers; the events are static, so a handler left attached would keep
      /// this instance referenced.
      /// </summary>
      void OnDisable () {
         ChangeEventSource<Map>.Changed -= OnMapChanged;
         ChangeEventSource<Group>.Changed -= OnGroupChanged;
         ChangeEventSource<User>.Changed -= OnUserChanged;
      }

      /// <summary>
      /// Repaints sector colors only while the iteration overlay is open.
      /// </summary>
      void OnMapChanged (object sender, ChangedArgs<Map> args) {
         if (_iterationRegionShown)
            _iterationRegion.UpdateSectors();
      }

      /// <summary>
      /// When the group war ends, the overlay is hidden first, which clears the flag, so the
      /// repaint below is skipped.
      /// </summary>
      void OnGroupChanged (object sender, ChangedArgs<Group> args) {
         if (Models.group.groupWar == null)
            HideGroupWarRegionDetails();

         if (_groupWarRegionShown)
            groupWarRegion.UpdateSectors();
      }

      /// <summary>
      /// Every user change goes through UpdateRegions, which returns early unless the iteration
      /// number changed.
      /// </summary>
      void OnUserChanged (object sender, ChangedArgs<User> args) {
         UpdateRegions();
      }

      /// <summary>
      /// For each transport, shows its path line while it is moving and picks the loaded or the
      /// empty icon by direction; without an end time, the icon shows only while unloading, at the
      /// end of the path.
      /// </summary>
      void PlaceTransports () {
         foreach (var transport in Models.map.transports.Values) {
            var tween = _transportPaths[transport.outpostID];
            var display = _transportPathDisplays[transport.outpostID];
            display.SetActive(transport.IsMoving());

            GameObject icon;
            if (transport.IsReturn()) {
               _transportIcons[transport.wareType].SetActive(false);
               icon = _transportIconsEmpty[transport.wareType];
               icon.SetActive(true);
            } else {
               _transportIconsEmpty[transport.wareType].SetActive(false);
               icon = _transportIcons[transport.wareType];
               icon.SetActive(true);
            }

            if (!transport.dtEnd.HasValue) {
               icon.SetActive(transport.IsUnloading());

               if (transport.IsUnloading()) {
                  tween.PutOnPath(icon, 1.0f);
               }

               continue;
            }

            // Fraction of travel time still left: with start 0 s, end 100 s and now 25 s, this
            // gives 75/100 = 0.75.
            var animationProgress = (float)((transport.dtEnd.Value - App.ServerNow).TotalSeconds / (transport.dtEnd.Value - transport.dtStart.Value).TotalSeconds);

            // Outside the open interval the trip has not begun or has already finished, so the
            // icon is hidden and not moved.
            icon.SetActive(animationProgress > 0.0f && animationProgress < 1.0f);

            if (animationProgress <= 0.0f || animationProgress >= 1.0f)
               continue;

            // Outbound trips turn this into the elapsed fraction, so 0.75 left becomes 0.25 along
            // the path; return trips keep the remaining fraction, so the icon moves back toward
            // the start of the path.
            if (!transport.IsReturn()) {
               animationProgress = 1.0f - animationProgress;
            }

            tween.PutOnPath(icon, animationProgress);
         }
      }

      /// <summary>
      /// Keeps the region marker over the current region on screen while its overlay is closed.
      /// </summary>
      void Update () {
         if (!_iterationRegionShown && _iterationRegion) {
            regionMarker.transform.position = Camera.main.WorldToScreenPoint(_iterationRegion.transform.position);
         }

         if (Time.time - _lastTransportUpdate > 1.0f) {
            PlaceTransports();
            _lastTransportUpdate = Time.time;
         }
      }

      /// <summary>
      /// Recolors all regions when the user's iteration changes. With no current region,
      /// previousIteration is -1, so the first call goes on unless the iteration is also -1.
      /// </summary>
      void UpdateRegions () {
         var previousIteration = _iterationRegion ? _iterationRegion.regionID : -1;
         var currentIteration = Models.user.iteration;
         if (previousIteration == currentIteration)
            return;

         // Cleared so that it stays null if no region matches the new iteration.
         _iterationRegion = null;

         // normalize all regions
         foreach (var r in regions) {
            // Checked first because an unlocked outpost also has a regionID below the iteration
            // and would otherwise be painted as CONQUERED.
            if (r.isUnlockedOutpost) {
               r.SetDisplayMode(RegionDisplayMode.CONQUERED_OUTPOST);
            } else if (r.regionID < currentIteration) {
               r.SetDisplayMode(RegionDisplayMode.CONQUERED);
            } else if (r.regionID == currentIteration) {
               r.SetDisplayMode(RegionDisplayMode.CURRENT);
               // The marker text is set only here, so it names the latest current region.
               regionMarker.SetRegion(Models.map.GetRegionName(r.regionID));
               _iterationRegion = r;
            } else if (r.isOutpost) {
               r.SetDisplayMode(RegionDisplayMode.OUTPOST);
            } else {
               r.SetDisplayMode(RegionDisplayMode.DEFAULT);
            }
         }

         // The challenge region appears once the iteration is past Map.ITERATIONS_PER_MAP.
         challengeRegion.SetActive(currentIteration > Map.ITERATIONS_PER_MAP);

         GameController.instance.UpdateView(new DefaultState(), typeof(IterationState), typeof(DefaultState));
      }

      /// <summary>
      /// Casts a ray from the touch point for up to 200 units and dispatches on the tag of the
      /// collider hit; unknown tags do nothing.
      /// </summary>
      public void ProcessTouch (Vector2 pos) {
         var ray = Camera.main.ScreenPointToRay(pos);
         RaycastHit hit;

         if (!Physics.Raycast(ray, out hit, 200.0f))
            return;

         switch (hit.transform.tag) {
            case "happeningRegion":
               happeningRegion.HandleClick();
               break;

            case "challengeRegion":
               challengeRegion.HandleClick();
               break;

            case "groupWarRegion":
               // The group war tutorial steps are queued on every tap; only users with a group go
               // on to the war view or to registration.
               UiController
                  .overlay
                  .AddTutorialStep(Tutorial.GroupWarSectorSoloStep())
                  .AddTutorialStep(Tutorial.GroupWarSectorGroupedStep())
                  .Show();
               if (Models.user.hasGroup) {
                  if (Models.group.groupWar != null) {
                     Transitions.PanReplace(new GroupWarState());
                  } else {
                     Window.Show("groupWarRegistration");
                  }
               }
               break;

            case "userRegion":
               GameController.instance.ToggleMap();
               break;

            case "groupWarSector":
               ShowGroupWarSectorDetails(hit);
               break;

            case "region":
               // Region colliders sit on a child object, so the RegionController is read from the
               // parent.
               var region = hit.transform.parent.GetComponent<RegionController>();

               // Only the current iteration region zooms in; other regions go back to
               // DefaultState, and outposts also open their page or an info dialog.
               if (region == _iterationRegion && _iterationRegion) {
                  Transitions.PanReplace(new IterationState(region));
               } else if (region.isUnlockedOutpost) {
                  Transitions.PanReplace(new DefaultState());
                  Window.Show<OutpostPage>(region.getOutpostTag(), p => p.ActivateSection<OutpostSectionTransport>());
               } else if (region.isOutpost) {
                  Transitions.PanReplace(new DefaultState());
                  Dialog.Show(Models.i18n.Get("map.outpost.title"), Models.i18n.Get("map.outpost.text"));
               } else {
                  Transitions.PanReplace(new DefaultState());
               }
               break;

            case "sector":
               ShowSectorDetails(hit);
               break;
         }
      }

      void ShowGroupWarSectorDetails (RaycastHit hit) {
         var sectorIndex = groupWarRegion.GetSectorIndex(hit.transform);
         if (sectorIndex != -1) {
            ShowGroupWarSectorDetails(sectorIndex);
         }
      }

      /// <summary>
      /// Without a group or a running group war, the registration window is shown instead.
      /// </summary>
      void ShowGroupWarSectorDetails (int sectorIndex) {
         // show groupwar attack
         if (!Models.user.hasGroup || Models.group.groupWar == null) {
            Window.Show("groupWarRegistration");
            return;
         }


         // sectorIndex is a position in groupWarRegion's sectors and indexes the war's sector list
         // directly, so both must be in the same order.
         var sector = Models.group.groupWar.sectors[sectorIndex];
         var battle = sector.GetActiveBattle();

         if (battle != null) {
            // watch battle
            if (sector.owner is UserProfile && (sector.owner as UserProfile).IsMyUser()) {
               Controllers.battle.ShowBattlePlay(battle.battleID);
            } else {
               Dialog.Show(Models.i18n.Get("groupWar.sectors.ongoingBattle.title"), Models.i18n.Get("groupWarSectorIsUnderAttack"));
            }
         } else {
            // start attack
            Window.Show<GroupWarSectorDetailsPage>("groupWarSectorDetails", p => p.SetData(sectorIndex));
         }
      }

      void ShowSectorDetails (RaycastHit hit) {
         // Index in the current region's sectors array; -1 when the collider belongs to none of
         // them.
         var sectorIndex = _iterationRegion.GetSectorIndex(hit.transform);
         if (sectorIndex != -1) {
            ShowSectorDetails(sectorIndex);
         }
      }

      /// <summary>
      /// Public so that other code can open a sector by index; the index addresses
      /// Models.map.sectors in the same order RegionController.UpdateSectors uses.
      /// </summary>
      public void ShowSectorDetails (int sectorIndex) {
         var sector = Models.map.sectors[sectorIndex];

         // might be called for already liberated sectors,
         // so we need to check for that.
         if (sector.isLiberated) {
            // do nothing
         } else if (sector.IsBattleActive()) {
            // watch battle
            Controllers.battle.ShowBattlePlay(sector.GetActiveBattle().battleID);
         } else {
            // start attack
            Window.Show<SectorDetailsPage>("sectorDetails", p => p.SetData(sectorIndex));
         }
      }

      void ShowGroupWarRegionDetails () {
         groupWarRegion.ShowSectors();
         _groupWarRegionShown = true;
      }

      void HideGroupWarRegionDetails () {
         groupWarRegion.HideSectors();
         _groupWarRegionShown = false;
      }

      /// <summary>
      /// Opens the sector overlay for the current region, with loot looked up in
      /// Models.con.townMapLoot by the user's iteration.
      /// </summary>
      void ShowIterationRegionDetails () {
         if (!_iterationRegion)
            return;

         _iterationRegion.ShowSectors();
         var loot = Models.con.townMapLoot[Models.user.iteration];
         var regionId = _iterationRegion.regionID;
         sectorDetails.SetRegion(Models.map.GetRegionName(regionId), loot);
         sectorDetails.SetActive(true);
         _iterationRegionShown = true;
      }

      void HideIterationRegionDetails () {
         if (!_iterationRegion) {
            Debug.LogError("Hide() _iterationRegion not set - iteration = " + Models.user.iteration);
            return;
         }

         HideRegionDetails(_iterationRegion);
      }

      /// <summary>
      /// Takes the region as an argument so that IterationState closes the overlay of the region it
      /// entered, even if _iterationRegion has changed since.
      /// </summary>
      void HideRegionDetails (RegionController region) {
         region.HideSectors();
         sectorDetails.SetActive(false);
         _iterationRegionShown = false;
      }

      /// <summary>
      /// The marker appears only when a current region exists; hiding needs no such check.
      /// </summary>
      void ShowRegionMarker () {
         if (_iterationRegion) {
            regionMarker.SetActive(true);
         }
      }

      void HideRegionMarker () {
         regionMarker.SetActive(false);
      }

      public void OpenOutpost(string wareType) {
         Window.Show<OutpostPage>("outpost." + wareType, p => p.ActivateSection<OutpostSectionTransport>());
      }

      public override ACameraController GetCamera () {
         return camera;
      }

      /// <summary>
      /// Base for the map's camera states; it binds to Controllers.map, and the map field is that
      /// controller's view cast to MapController.
      /// </summary>
      public abstract class BaseState : AViewState {
         protected readonly MapController map;
         protected BaseState (CameraState cameraState) : base(Controllers.map, cameraState) {
            this.map = view as MapController;
         }
      }

      public sealed class DefaultState : BaseState {
         public DefaultState () : base(MapCameraController.STATE_DEFAULT) { }
         protected override void DoEnter (IViewState origin) {
            map.ShowRegionMarker();
            UiController.headUpDisplay.Show(HeadUpDisplayController.View.MAIN | HeadUpDisplayController.View.MAP);
         }
         protected override void DoLeave (IViewState target) {
            map.HideRegionMarker();
         }
      }

      public sealed class IterationState : BaseState {
         readonly RegionController _region;
         /// <summary>
         /// The camera target is the region's entry in MapCameraController.VIEW_MAP_SECTORS.
         /// </summary>
         public IterationState (RegionController region) : base(region.GetCenter()) {
            if (region == null)
               throw new System.ArgumentNullException("region");
            _region = region;
         }
         /// <summary>
         /// Entering for a region that is no longer current changes neither the overlay nor the
         /// HUD.
         /// </summary>
         protected override void DoEnter (IViewState origin) {
            if (_region != map._iterationRegion)
               return;
            map.ShowIterationRegionDetails();
            UiController.headUpDisplay.Show(HeadUpDisplayController.View.MAIN | HeadUpDisplayController.View.MAP);
         }
         protected override void DoLeave (IViewState target) {
            map.HideRegionDetails(_region);
         }
      }

      public sealed class GroupWarState : BaseState {
         public GroupWarState () : base(MapCameraController.STATE_GROUPWAR) { }
         protected override void DoEnter (IViewState origin) {
            map.ShowGroupWarRegionDetails();
            UiController.headUpDisplay.Show(HeadUpDisplayController.View.MAIN | HeadUpDisplayController.View.MAP);
         }
         protected override void DoLeave (IViewState target) {
            map.HideGroupWarRegionDetails();
         }
      }
   }
}
