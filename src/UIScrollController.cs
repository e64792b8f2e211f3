/*
 * Holds inspector references to a scroll view's panel, drag handler, input collider and item root.
 */
using UnityEngine;
 
    public class UIScrollController : MonoBehaviour
    {
        public UIPanel panel;
        public UIDraggablePanel draggablePanel;
        public BoxCollider inputCollider;
        public Transform items;
    }
