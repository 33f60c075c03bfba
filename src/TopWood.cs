/*
 * Shows stored items as models on the woodshed's shelves. Start caches the piece, network view and
 * container and collects the child objects named slot. While the network view is valid,
 * FixedUpdate hides every model shown on the last tick, then has checkSlot activate, for each
 * container item, the child of one slot named like that item's drop prefab.
 */
using System; 
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElleTra
{
    [Serializable]
    public class TopWood : MonoBehaviour
    {
        public Container container;   
        public Piece piece;        
        public ZNetView znet;       
        public Inventory inventory;        
        public int prevAmount = 0;
        public List<GameObject> shelfSlots = new List<GameObject>();
        /// <summary>
        /// Holds the model currently shown for each slot index, with room for 28 slots.
        /// </summary>
        public GameObject[] activeModels = new GameObject[28];

     

        private void Start()
        {
            piece = GetComponent<Piece>();
            znet = GetComponent<ZNetView>();
            container = GetComponent<Container>();
            if (container==null)
            {
                Debug.Log("container  NOT found");
            }
            else
            {
                // Only direct children are visited, and slots are stored in hierarchy order, which
                // fixes which slot each index refers to.
                foreach (Transform t in transform)
                {
                   if (t.name == "slot")
                   {
                        shelfSlots.Add(t.gameObject);                       
                   }
                }              
            }

            
        }
 

        void FixedUpdate()
        {
            
            if (container!=null && znet.IsValid())
            {
                inventory = container.m_inventory;
                if(inventory != null)
                {
                    List<ItemDrop.ItemData> itemlist = inventory.GetAllItems();
                     

                    int itemCount = itemlist.Count;
                   
                    // Clearing every entry first means a model whose item has left the container
                    // is hidden before the remaining items are redrawn.
                    for (int i = 0; i < activeModels.Length; i++)
                    { 
                        if (activeModels[i] != null)
                        {
                            activeModels[i].SetActive(false);
                            activeModels[i] = null;
                        }
                    }
                    if (itemCount > 0)
                    {
                        int i = 1;
                        foreach (ItemDrop.ItemData item in itemlist)
                        {
                            // Items fill slots from the end of the count backwards: with three
                            // items the first goes to index 2, the second to 1 and the third to 0.
                            int index = itemCount - i;
                            
                            checkSlot(shelfSlots[index], item.m_dropPrefab.name, index);
                            
                            i++;
                        }

               

                        


                    }
 


                }

            }
           
        }


        void checkSlot(GameObject slot, string name, int index)
        { 
                if (activeModels[index] != null && activeModels[index].name == name)
                {
                     return;
                }

                // Transform.Find looks up a direct child by name, so a slot shows an item only if
                // it has a child named exactly like the item's drop prefab; otherwise the slot
                // stays empty.
                Transform t = slot.transform.Find(name);
                if (t == null)
                {
                    if (activeModels[index] != null)
                    {
                        activeModels[index].SetActive(false);
                        activeModels[index] = null;
                    }
                }
                else
                {
                    if (activeModels[index] != null)
                    {
                        activeModels[index].SetActive(false);
                    }
                    activeModels[index] = t.gameObject;
                    activeModels[index].SetActive(true);
                }
           
            
        }

    }
}
