/*
 * Empty GTileInfo subclass that adds no members of its own.
 */
using UnityEngine;

public class GTileInfo_S00_00 : GTileInfo {

}
