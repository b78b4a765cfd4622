/*
 * Action scheme named after an item (id 42 gives "item_42"). Its Run coroutine yields each task's
 * run in list order and then calls the callback. isRunning stays true while the callback runs and
 * is cleared only after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemScheme : ActionScheme {
    public ItemScheme(int itemId) : base($"item_{itemId}") {
        this.itemId = itemId;
    }

    public int itemId { get; private set; }

    public override IEnumerator Run(
        ActionTaskTarget initiator,
        ActionTaskTarget target,
        List<ECharacterPlaceholderType> availableTargets,
        Action callback) {
        this.isRunning = true;

        for (int i = 0; i < this.tasks.Count; i++) {
            yield return this.tasks[i].Run(initiator, target, availableTargets);
        }

        if (callback != null) {
            callback();
        }

        this.isRunning = false;
    }
}
