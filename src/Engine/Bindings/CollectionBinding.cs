/*
 * Keeps a container's children in step with an array or list property. Children named item_0,
 * item_1 and so on are found, reused or cloned until there is one per element, and extra children
 * are deactivated. Each element is then handed, together with owner, to its item's
 * ICollectionItem.init. ensureCapacity must run before fill, because fill looks children up by
 * those names.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Engine.Bindings {
    public class CollectionBinding : UIBinding<Transform>
    {
        public string valuePropertyName;
        public MonoBehaviour owner;

        protected override bool needToUpdate(string field)
        {
            return valuePropertyName == field;
        }

        protected override void applyBinding()
        {
            var value = BindingHelper.getData(_sourceObject, valuePropertyName);

            int count = 0;
            IEnumerable collection = null;

            // Arrays are checked first, then IList; a null value or any other type leaves
            // collection null, so only an error is logged and the children stay unchanged.
            var arr = value as Array;
            if (arr != null)
            {
                count = arr.Length;
                collection = arr;
            } else {
                var list = value as IList;
                if(list != null) {
                    count = list.Count;
                    collection = list;
                }
            }

            if (collection != null) {
                ensureCapacity(count);
                fill(collection);    
            } else {
                _log.logErrorFormat("wrong property type: objectType={0}, property={1}", _sourceObject.GetType().FullName, valuePropertyName);
            }
        }

        private void ensureCapacity(int count) {
            var readyItems = new Transform[count];
            for (var i = 0; i < count; i++)
            {
                readyItems[i] = _component.Find("item_" + i);
            }

            // Example: count 3 with children item_0 and item_5 keeps item_0 as found, renames
            // item_5 to item_1, and clones child 0 as item_2.
            for (var i = 0; i < count; i++)
            {
                if (readyItems[i] == null)
                {
                    var itemName = "item_" + i;

                    var unusedItem = findUnusedItem(readyItems);
                    if (unusedItem != null)
                    {
                        unusedItem.gameObject.name = itemName;
                    } else {
                        // Child 0 is the template, so the container needs at least one child
                        // before it can grow.
                        var prefab = _component.GetChild(0).gameObject;
                        var obj = GameObject.Instantiate(prefab);
                        obj.name = itemName;
                        obj.transform.SetParent(_component, false);

                        unusedItem = obj.transform;
                    }

                    readyItems[i] = unusedItem;
                }
            }

            // Children not in readyItems, including leftovers when the collection shrinks, are
            // deactivated; a count of 0 hides every child.
            for (var i = 0; i < _component.childCount; i++)
            {
                var child = _component.GetChild(i);
                child.gameObject.SetActive(Array.IndexOf(readyItems, child) >= 0);
            }
        }

        private void fill(IEnumerable content) {
            var i = 0;
            foreach (var x in content)
            {
                var child = _component.Find("item_" + i);
                var item = child.GetComponent<ICollectionItem>();
                item.init(x, owner);
                i++;
            }
        }

        private Transform findUnusedItem(Transform[] readyItems)
        {
            for (var i = 0; i < _component.childCount; i++)
            {
                var child = _component.GetChild(i);
                if (Array.IndexOf(readyItems, child) < 0)
                {
                    return child;
                }
            }

            return null;
        }
    }
}
