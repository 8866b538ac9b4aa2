/*
 * Holds an inspector-set array of GameObjects that views read by index, either as the object
 * itself or as a component on it.
 */
using UnityEngine;

namespace com.priroria.relation
{
    public sealed class RelationLink : MonoBehaviour
    {
        [SerializeField]
        GameObject[] objects;

        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// Reads slot p as another RelationLink, which lets links nest.
        /// </summary>
        public RelationLink GetLinkList(int p)
        {
            return GetLinkComponent<RelationLink>(p);
        }

        public T GetLinkComponent<T>(int p) where T : Component
        {
            GameObject go = GetLinkObject(p);
            if (go != null)
            {
                return go.GetComponent<T>();
            }
            return null;
        }

        /// <summary>
        /// An index that is negative or past the end gives null instead of throwing.
        /// GetLinkComponent passes that null through.
        /// </summary>
        public GameObject GetLinkObject(int p)
        {
            if (p >= 0 && p < this.objects.Length)
            {
                return this.objects[p];
            }
            return null;
        }

        public GameObject[] GetLinkObjects()
        {
            return objects;
        }
    }

}
