/*
 * Base of the effects that last a while on a unit. AddBuff starts an effect for its length; while
 * effects last, UpdateValue gets the sum of their values at once and again each frame (the game's
 * clock, so a pause stops them), and when the last one ends Reset puts things back. An effectOnly
 * effect lasts like the others but changes no value.
 */
using System.Collections.Generic;
using UnityEngine;

public class Buff : MonoBehaviour {
    protected Character unit;

    private List<BuffData> buffs = new List<BuffData>();
    private List<float> timeLeft = new List<float>();

    protected virtual void Awake() {
        unit = GetComponent<Character>();
    }

    public virtual void AddBuff(BuffData buff) {
        buffs.Add(buff);
        timeLeft.Add(buff.length);
        Apply();
    }

    void Update() {
        if (buffs.Count == 0) {
            return;
        }
        for (int i = buffs.Count - 1; i >= 0; i--) {
            timeLeft[i] -= Time.deltaTime;
            if (timeLeft[i] <= 0f) {
                buffs.RemoveAt(i);
                timeLeft.RemoveAt(i);
            }
        }
        if (buffs.Count == 0) {
            Reset();
        } else {
            Apply();
        }
    }

    private void Apply() {
        float value = 0f;
        bool applies = false;
        foreach (BuffData buff in buffs) {
            if (!buff.effectOnly) {
                value += buff.value;
                applies = true;
            }
        }
        if (applies) {
            UpdateValue(value);
        }
    }

    protected virtual void Reset() {
    }

    protected virtual void UpdateValue(float value) {
    }
}
