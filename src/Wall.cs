/*
 * Map wall block; behaviour comes entirely from ObjectBase.
 */
using UnityEngine;

public class Wall : ObjectBase {

}
