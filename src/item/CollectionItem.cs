/*
 * Item type that adds nothing to ItemController.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using manager;

namespace item {
public class CollectionItem : ItemController {
}

}
