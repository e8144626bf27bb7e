/*
 * Editor-created asset holding four hull damage amounts, none, low, medium and high, which default
 * to 0, 5, 10 and 20.
 */
using UnityEngine;

namespace Combat.Naval
{
	[CreateAssetMenu(menuName = "SO/hull damage")]
	public class HullDamageSO : ScriptableObject
	{
        [SerializeField]
        private int _none;
		[SerializeField] private int _low = 5;
		[SerializeField] private int _medium = 10;
		[SerializeField] private int _high = 20;

        public int None => _none;
        public int Low => _low;
		public int Medium => _medium;
		public int High => _high;
	}
}
