/*
 * Collects a ship's rig elements and, one frame after start, strings ropes between their hook
 * transforms. Elements register into a fixed 256-slot array, which FindHook and FindElement search
 * by segment, level, type and either hook or sail type. BuildRopes runs a fixed table of
 * connections between RegisterStart and RegisterEnd. AddLineAndFok also moves the matching fok
 * sail onto its line. Any connection with a missing hook is skipped.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
[System.Serializable]
public class RigBuilder : MonoBehaviour {
public void  Awake (){
part=new RigElement[256];
}
public void  Register ( RigElement  r  ){
if(part==null){Debug.Log("part==null");return;}int i=0;
// Takes the first empty or destroyed slot, since destroyed Unity objects test false; when all 256
// slots are filled it only logs.
foreach( RigElement x in part){if(!x){part[i]=r;return;}i++;}Debug.Log("part not registered "+r);}
public RigElement GetParent ( RigElement  r  ){
foreach (RigElement x in part)if(x&&x.IsParentOf(r))return x;return null;}
public IEnumerator Start()
{{yield return null;BuildRopes();
}}
public void  AddLine ( RigSegment  s1 , RigLevel  l1 , RigType  t1 , RopeHook  h1 , RigSegment  s2 , RigLevel  l2 , RigType  t2 , RopeHook  h2 , float  width , bool  dynamic  ){
var f1=FindHook(s1,l1,t1,h1);
if(!f1)return;
var f2=FindHook(s2,l2,t2,h2);
if(!f2)return;
ropesBuilder.AddRope(f1,f2,width*ropeWidthScale,dynamic);
}
public void  AddLineAndFok ( RigSegment  s1 , RigLevel  l1 , RigType  t1 , RopeHook  h1 , RigSegment  s2 , RigLevel  l2 , RigType  t2 , RopeHook  h2 , float  width , float  pos  ){
var f1=FindHook(s1,l1,t1,h1);
if(!f1)return;
var f2=FindHook(s2,l2,t2,h2);
if(!f2)return;
ropesBuilder.AddRope(f1,f2,width*ropeWidthScale,false);
// The sail is looked up by the first endpoint's segment and level with type sail, not t1.
var re=FindElement(s1,l1,RigType.sail,SailType.fok);
if(!re)return;
// pos weights the first hook: pos 0.052 gives p = 0.052*f1 + 0.948*f2, which lies near the second
// hook.
var p=(f1.position*pos+f2.position*(1-pos));
re.transform.position=p;
re.transform.LookAt(f1);
}
public Transform FindHook ( RigSegment  s1 , RigLevel  l1 , RigType  t1 , RopeHook  h1  ){
// IsEqualHook also requires a non-null hook at index h1, so a missing hook yields null instead of
// an index error.
foreach (var r in part)if (r){if(r.IsEqualHook(s1,l1,t1,h1))return r.hook[(int)h1].transform;}return null;}
public RigElement FindElement ( RigSegment  s1 , RigLevel  l1 , RigType  t1, SailType st  ){
foreach (var r in part)if (r){if(r.IsEqual(s1,l1,t1,st))return r;}return null;}
public void  BuildRopes (  ){
//level 4=top
ropesBuilder.RegisterStart();
AddLineAndFok(RigSegment.fore_mast,RigLevel.first,RigType.mast,RopeHook.bottom,RigSegment.bow,RigLevel.deck,RigType.mast,RopeHook.center,0.06f,0.052f);
AddLineAndFok(RigSegment.fore_mast,RigLevel.second,RigType.mast,RopeHook.bottom,RigSegment.bow,RigLevel.deck,RigType.mast,RopeHook.top,0.05f,0.1f);
AddLineAndFok(RigSegment.fore_mast,RigLevel.third,RigType.mast,RopeHook.bottom,RigSegment.bow,RigLevel.first,RigType.mast,RopeHook.center,0.04f,0.2f);
AddLineAndFok(RigSegment.fore_mast,RigLevel.fourth,RigType.mast,RopeHook.bottom,RigSegment.bow,RigLevel.first,RigType.mast,RopeHook.top,0.03f,0.3f);
for (int i=0;i<3;i++) {
// Casts 1+i and 2+i give segment values 1..3 and 2..4, tying each of three segments to the next;
// the stays at levels 1 to 3 narrow to widths 0.05, 0.04 and 0.03.
AddLineAndFok((RigSegment)(1+i+1),RigLevel.deck,RigType.mast,RopeHook.top,(RigSegment)(1+i),RigLevel.deck,RigType.mast,RopeHook.center,0.06f,0.15f);
for (int level=1;level<4;level++){
AddLineAndFok((RigSegment)(1+i+1),(RigLevel)level,RigType.mast,RopeHook.top,(RigSegment)(1+i),(RigLevel)level,RigType.mast,RopeHook.bottom,0.06f-level*0.01f,0.15f);
}
}
AddLine(RigSegment.bezan_mast,RigLevel.deck,RigType.mast,RopeHook.bottom,RigSegment.bezan_mast,RigLevel.deck,RigType.sail,RopeHook.center,0.03f,true);
AddLine(RigSegment.fore_mast,RigLevel.deck,RigType.mast,RopeHook.center,RigSegment.fore_mast,RigLevel.deck,RigType.sail,RopeHook.center,0.03f,true);
for (int i=0;i<3;i++) {
// Every rope below is dynamic, so its mesh is rebuilt each LateUpdate unless LOD hides it.
AddLine((RigSegment)(1+i),RigLevel.first,RigType.yard,RopeHook.right,(RigSegment)(1+i),RigLevel.deck,RigType.backyard,RopeHook.top,0.03f,true);
AddLine((RigSegment)(1+i),RigLevel.first,RigType.yard,RopeHook.left,(RigSegment)(1+i),RigLevel.deck,RigType.backyard,RopeHook.top,0.03f,true);
AddLine((RigSegment)(1+i),RigLevel.first,RigType.mast,RopeHook.top,(RigSegment)(1+i),RigLevel.deck,RigType.backyard,RopeHook.top,0.04f,true);
AddLine((RigSegment)(1+i),RigLevel.deck,RigType.backyard,RopeHook.top,(RigSegment)(1+i),RigLevel.deck,RigType.backyard,RopeHook.bottom,0.04f,true);
for (int level=0;level<4;level++){
AddLine((RigSegment)(1+i),(RigLevel)level,RigType.yard,RopeHook.right,(RigSegment)(1+i+1),(RigLevel)level,RigType.mast,RopeHook.bottom,0.03f,true);
AddLine((RigSegment)(1+i),(RigLevel)level,RigType.yard,RopeHook.left,(RigSegment)(1+i+1),(RigLevel)level,RigType.mast,RopeHook.bottom,0.03f,true);
AddLine((RigSegment)(1+i),RigLevel.deck,RigType.shrouds,RopeHook.right,(RigSegment)(1+i),(RigLevel)level,RigType.mast,RopeHook.top,0.03f,true);
AddLine((RigSegment)(1+i),RigLevel.deck,RigType.shrouds,RopeHook.left,(RigSegment)(1+i),(RigLevel)level,RigType.mast,RopeHook.top,0.03f,true);
// Above level 0, sails anchor to a mast centre one level lower; at level 0 they anchor to the same
// level's mast bottom.
if(level>0){
// For i 0 only the sail top gets a rope, to its own deck mast bottom; later segments also tie the
// sail bottom to segment 1+i-1.
if(i>0){
AddLine((RigSegment)(1+i),(RigLevel)level,RigType.sail,RopeHook.bottom,(RigSegment)(1+i-1),(RigLevel)(level-1),RigType.mast,RopeHook.center,0.03f,true);
AddLine((RigSegment)(1+i),(RigLevel)level,RigType.sail,RopeHook.top,(RigSegment)(1+i),(RigLevel)(level-1),RigType.mast,RopeHook.center,0.03f,true);
}else
AddLine((RigSegment)(1+i),(RigLevel)level,RigType.sail,RopeHook.top,(RigSegment)(1+i),RigLevel.deck,RigType.mast,RopeHook.bottom,0.03f,true);
}else{
if(i>0){
AddLine((RigSegment)(1+i),(RigLevel)level,RigType.sail,RopeHook.bottom,(RigSegment)(1+i-1),(RigLevel)level,RigType.mast,RopeHook.bottom,0.03f,true);
AddLine((RigSegment)(1+i),(RigLevel)level,RigType.sail,RopeHook.top,(RigSegment)(1+i),(RigLevel)level,RigType.mast,RopeHook.bottom,0.03f,true);
}else
AddLine((RigSegment)(1+i),(RigLevel)level,RigType.sail,RopeHook.top,(RigSegment)(1+i),RigLevel.deck,RigType.mast,RopeHook.bottom,0.03f,true);

}
}
}

ropesBuilder.RegisterEnd();
}
public float ropeWidthScale=1f;
public RigElement[] part;
public RopesBuilder ropesBuilder=null;
} // class RigBuilder
