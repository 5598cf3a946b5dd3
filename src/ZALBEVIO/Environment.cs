/*
 * Holds one environment's data, its completion, unlock and purchase flags, and one Level per entry
 * of the data's level array, each built with the same environment data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZALBEVIO
{
    public class Environment
    {
        EnvironmentData mData;

        bool mComplete;
        bool mUnlocked;
        bool mPurchased;

        List<Level> mLevels;
        public Environment(EnvironmentData aData)
        {
            Data = aData;
            // Data must be assigned first because each Level receives mData; a null aData throws
            // here.
            for (int i = 0; i < aData.Levels.Length; i++)
            {
                Levels.Add(new Level(aData.Levels[i], mData));
            }
        }

        public EnvironmentData Data
        {
            get { return mData; }
            set { mData = value; }
        }

        public bool Complete
        {
            get { return mComplete; }
            set { mComplete = value; }
        }

        public bool Unlocked
        {
            get { return mUnlocked; }
            set { mUnlocked = value; }
        }

        public bool Purchased
        {
            get { return mPurchased; }
            set { mPurchased = value; }
        }

        public List<Level> Levels
        {
            get 
            {
                // Created on first access, which is what lets the constructor add to it.
                if(mLevels == null)
                {
                    mLevels = new List<Level>();
                }
                return mLevels; 
            }
            set { mLevels = value; }
        }
    }
}
