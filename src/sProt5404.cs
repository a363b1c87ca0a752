using UnityEngine;

public class sProt5404{}
