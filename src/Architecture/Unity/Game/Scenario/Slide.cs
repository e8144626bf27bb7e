    /*
     * Serializable data for one intro slide: a coloured image, a line-art image and the text lines
     * that IntroPlayer shows one at a time over them.
     */
    namespace Scenario
    {
        using System;
        using UnityEngine;

        [Serializable]
        public class Slide
        {
            [SerializeField]
            Sprite _coloured;
            [SerializeField]
            Sprite _lineArt;
            /// <summary>
            /// Order matters, because IntroPlayer ties the first three lines to image changes.
            /// </summary>
            [SerializeField, TextArea(3, 10)]
            string[] _texts;
            public Sprite Coloured => _coloured;
            public Sprite LineArt => _lineArt;
            public string[] Texts => _texts;
        }
    }
