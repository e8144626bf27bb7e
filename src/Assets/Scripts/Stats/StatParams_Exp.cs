/*
 * Abstract params that add a sprite; StatID returns the enum default unless overridden.
 */
using UnityEngine;

namespace Stats
{
    public abstract class StatParams_Exp : StatParams_Base
    {
        [SerializeField] protected Sprite _expStatSprite;

        public Sprite ExpStatSprite => _expStatSprite;

        public override StatID StatID { get; }
    }
}
