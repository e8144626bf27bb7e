/*
 * Serializable pair linking a HoverableID to a cursor texture, set in the inspector and exposed
 * read-only.
 */
using System;
using UnityEngine;

namespace Hoverable {
    [Serializable]
    public class HoverableCursor {
        [SerializeField]
        private HoverableID _hoverableID;
        [SerializeField]
        private Texture2D _cursor;

        public HoverableID HoverableID => _hoverableID;

        public Texture2D Cursor => _cursor;
    }
}
