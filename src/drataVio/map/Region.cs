/*
 * Paints one region mesh with a base color and a brighter hover color, switching between them on
 * mouse enter and exit. SetColor runs Awake itself when it is called first, and disabling the
 * object restores the base color.
 */
using UnityEngine;

namespace drataVio.map {
   public class Region : MonoBehaviour {
      public MeshRenderer mesh;
      Material _material;
      bool _hovered = false;
      Color _color;
      Color _hoverColor;
      static readonly Color brightenColor = new Color32(0x33, 0x33, 0x33, 0); // controlls how much region becomes brighter when hovered

      void Awake () {
         _material = mesh.material;
      }

      public void SetColor (Color color) {
         if (!_material) {
            Awake();
         }

         _color = color;
         // Adds the same amount to red, green and blue and leaves alpha unchanged.
         _hoverColor = _color + brightenColor;
         _material.color = _hovered ? _hoverColor : _color;
      }

      void OnDisable () {
         OnMouseExit();
      }

      void OnMouseEnter () {
         if (_hovered)
            return;
         _material.color = _hoverColor;
         _hovered = true;
      }

      void OnMouseExit () {
         if (!_hovered)
            return;
         _material.color = _color;
         _hovered = false;
      }
   }
}
