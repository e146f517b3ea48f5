/*
 * Adds a MeshMerger to the unit, then polls every 0.1 seconds until every child Attachment reports
 * attached, merges the child meshes once, and ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitOptimizer : MonoBehaviour {

    // Use this for initialization
    void Start() {
        StartCoroutine(UpdateOptimizer());
    }


    IEnumerator UpdateOptimizer() {
        MeshMerger optimizer = gameObject.AddComponent<MeshMerger>();

        // These are gathered once at start, so parts added later are not waited on. With none
        // found, merging happens on the first pass.
        Attachment[] attachments = GetComponentsInChildren<Attachment>();
        bool optimized = false;
        bool readyToOptimize = true;

        WaitForSeconds ws = new WaitForSeconds(0.1f);
        while (!optimized) {
            readyToOptimize = true;
            foreach (Attachment a in attachments) {
                if (!a.IsAttached()) {
                    readyToOptimize = false;
                }
            }
            if (readyToOptimize) {
                optimizer.OptimizeChildren(true);
                optimized = true;
            }
            yield return ws;
        }


    }
}
