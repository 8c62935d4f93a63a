/*
 * Describes one rig part by segment, level, type and sail type, and on start attaches it to the
 * nearest RigBuilder above it. An element with an upgrade is removed unless the Ship above the
 * builder lists that upgrade. Elements that remain hide their hooks, register, and one frame later
 * reparent under the element that IsParentOf accepts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
[System.Serializable]
public class RigElement : MonoBehaviour {
public IEnumerator Start()
{
Transform tr=transform;
while (tr&&!rb) { tr=tr.parent;if(tr)rb=(RigBuilder)tr.GetComponent(typeof(RigBuilder)); }
// With no RigBuilder ancestor only this component is destroyed; a missing upgrade instead destroys
// the whole GameObject.
if(!tr||!rb){Destroy(this);yield break;}
if(upgrade!=eUpgrade.none){
	Ship s=null;
		tr=rb.transform;
		while (tr&&!s) { tr=tr.parent;if(tr)s=(Ship)tr.GetComponent(typeof(Ship)); }
	if(!s||!s.manifest.upgrade.Has(upgrade)){Destroy(gameObject);yield break;}
}
if (hook != null) { foreach (var h in hook)if (h) h.gameObject.SetActive(false); }
rb.Register(this);
// The one-frame wait lets elements that start later register, so GetParent can find them.
yield return null;
RigElement parentRE = rb.GetParent(this);
if (parentRE && transform.parent != parentRE.transform) transform.parent = parentRE.transform;

switch (type) {
case RigType.yard:
case RigType.sail:
case RigType.backyard:
case RigType.frontsail:
case RigType.flag:
			name="x";
			break;
}

}
public RigSegment segment;
public RigLevel level;
public RigType type;
public SailType sailType;
/// <summary>
/// Sails never act as parents; a mast parents the next-level mast, plus fok sails and any non-mast,
/// non-sail element at its own level.
/// </summary>
public bool IsParentOf(RigElement r) {
		if (sailType != SailType.none) return false;
		if (segment != r.segment) return false;
		bool ok = false;
		switch (type) {
		case RigType.mast:
			if (r.type == RigType.mast) {
				if (((int)r.level) == (((int)level) + 1)) ok = true;
			} else {
				if (level != r.level) break;
				if (r.type == RigType.sail) { if (r.sailType == SailType.fok) ok = true; } else ok = (level==r.level);
			}
			break;
		case RigType.yard:
			if(r.type==RigType.sail&&level==r.level)
				if(r.sailType==SailType.square||r.sailType==SailType.trapez)
					ok=true;
			break;
		case RigType.backyard:
			if(r.type==RigType.sail&&level==r.level)
				if(r.sailType==SailType.gafel||r.sailType==SailType.latin)
					ok=true;
			break;
		default:break;
		}
		return ok;
	}
public Transform[] hook;
public bool IsEqualHook(RigSegment s1,RigLevel l1,RigType t1,RopeHook h1){
bool eq= s1==segment;
if(eq)eq= l1==level;
if(eq)eq= t1==type;
if(eq)eq= (hook!=null);
// The bounds and null checks stop FindHook from indexing past the array or returning an empty
// slot.
if(eq)eq=hook.Length>(int)h1;
if(eq)eq=hook[(int)h1]!=null;
return eq;
}
public bool IsEqual(RigSegment s1,RigLevel l1,RigType t1,SailType st){
	bool eq= s1==segment;
	if(eq)eq= l1==level;
	if(eq)eq= t1==type;
	if(eq)eq=st==sailType;
	return eq;
}
public Transform GetHook(RopeHook i) { return (((int)i) < hook.Length) ? hook[(int)i] : null; }
public eUpgrade upgrade=eUpgrade.none;
RigBuilder rb = null;
}
