/*
 * A MonoBehaviour subclass with no fields or behaviour of its own.
 */
using UnityEngine;

public class Prot1000:MonoBehaviour {}
