/*
 * Declares HelperClasses as a class with no members.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelperClasses {

}
