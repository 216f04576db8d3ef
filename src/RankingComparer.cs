/*
 * Orders ranking entries by score from highest to lowest, with equal scores tied and null entries
 * sorted after every non-null one.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class RankingComparer : IComparer<UIRankingInfo>{
    public int Compare(UIRankingInfo a, UIRankingInfo b){
        if (a == null && b == null) return 0;
        if (a == null && b != null) return 1;
        if (a != null && b == null) return -1;

        if (a.score < b.score)
            return 1;
        else if (a.score > b.score)
            return -1;

        return 0;
    }
}
