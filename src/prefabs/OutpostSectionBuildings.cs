/*
 * Shows the production, storage, transport and shop buildings that belong to this section's ware
 * type. Awake translates the ware type into four building keys. While enabled, the section listens
 * for town changes and re-initialises each building view from the new town's buildings under those
 * keys.
 */
using drataVio.models;
using scene.audio;
using UnityEngine;

namespace prefabs
{
    // ReSharper disable once CheckNamespace
    public class OutpostSectionBuildings : AOutpostSection
    {
        public OutpostBuilding production;
        public OutpostBuilding storage;
        public OutpostBuilding transport;
        public OutpostBuilding shop;

        string _production;
        string _depot;
        string _transport;
        string _shop;

        void Awake()
        {
            // Each WARETYPE_TO_* table maps the ware type to the key of one building in the town's
            // buildings collection.
            _production = WARETYPE_TO_PRODUCTION[_type];
            _depot = WARETYPE_TO_DEPOT[_type];
            _transport = WARETYPE_TO_TRANSPORT[_type];
            _shop = WARETYPE_TO_SHOP[_type];
        }

        void OnEnable()
        {
            // Subscribing only while enabled keeps a hidden section from updating its views.
            Town.Changed += OnTownChange;
        }

        void OnDisable()
        {
            Town.Changed -= OnTownChange;
        }

        public override string GetName()
        {
            return "buildings";
        }

        void OnTownChange(object sender, ChangedArgs<Town> args)
        {
            // args.Now is the town after the change.
            production.Init(args.Now.buildings[_production]);
            storage.Init(args.Now.buildings[_depot]);
            transport.Init(args.Now.buildings[_transport]);
            shop.Init(args.Now.buildings[_shop]);
        }
    }
}
