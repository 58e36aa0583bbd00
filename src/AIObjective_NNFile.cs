/*
 * Holds one shared table of 21 integers, each of 1 to 21 once.
 */
using System;





using UnityEngine;



public static class AIObjective_NNFile

{

    public static int[] nn_file = new int[] { 3, 4, 5, 6, 1, 2, 7, 8, 10, 11, 9, 12, 13, 14, 15, 16, 18, 19, 17, 20, 21 };

} // AIObjective_NNFile
