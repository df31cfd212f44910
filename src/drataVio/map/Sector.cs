/*
 * Paints the named material of one sector mesh with a base color and a brighter hover color. It
 * switches between them on mouse enter and exit and goes back to the base color when disabled.
 */
using UnityEngine;

namespace drataVio.map {
   public class Sector : MonoBehaviour {
      public MeshRenderer mesh;
      Material _material;
      bool _hovered = false;
      Color _color;
      Color _hoverColor;
      static readonly Color brightenColor = new Color32(0x33, 0x33, 0x33, 0); // controlls how much sector becomes brighter when hovered

      void Awake () {
         // Only the material instance with this exact name is recolored; the mesh's other
         // materials keep their colors.
         _material = System.Array.Find(mesh.materials, m => m.name == "mapsektor (Instance)");
      }

      public void SetColor (Color color) {
         if (!_material) {
            Awake();
         }

         _color = color;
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
