/*
 * While enabled, each User change redraws the logo from Models.user, passing true to SetData;
 * enabling alone does not refresh it.
 */
using drataVio;
using drataVio.core;
using drataVio.models;
using UnityEngine;
namespace prefabs {
    public class AvatarController : MonoBehaviour
    {
        public Logo logo;

        private void OnEnable()
        {
            ChangeEventSource<User>.Changed += OnUserChanged;
        }
        
        private void OnDisable()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        private void OnUserChanged(object sender, ChangedArgs<User> e)
        {
            logo.SetData(Models.user,true);
        }
    }
}
