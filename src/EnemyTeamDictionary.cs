/*
 * A plain record of public fields, marked serializable and given a parameterless constructor, so
 * Unity serialization can create it and fill its fields by name.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
 [System.Serializable]
 public class EnemyTeam
 {
        public int ID;
        public float CanUseVersion;
        
        public string Name;
        public string Description;
        public int Size;
        public int Serialize;
        public bool Branched;
        public int RefreshType;
        public int MonsterType;
        public int Weights;
        public string BaseReference;

        public EnemyTeam()
        { 
            
        }

 }
