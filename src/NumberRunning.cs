/*
 * Counts a Text label up from numFrom to numTo by a fixed step per frame, then snaps to numTo and
 * invokes the optional callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class NumberRunning : MonoBehaviour
{
    public Text text;
    public double numFrom;
    public double numTo;
    public string prefix;
    public string suffix;
    public float timeRun;

    Action _callback;

    int _offset;

    bool _isRunning;
    // Start is called before the first frame update
    void Start()
    {
        if(text==null){
            text=GetComponent<Text>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(_isRunning){
            // The count stops stepping once numFrom reaches numTo minus the step, then snaps, so
            // the last value shown is exactly numTo.
            if(numFrom<(numTo-_offset)){
            numFrom=numFrom+_offset;
        }
        else{

            numFrom=numTo;
            _isRunning=false;
            //call back
            if(_callback!=null){
                _callback();
            }

        }
        text.text=this.prefix+this.numFrom+this.suffix;
        }
    }

    public void startRun(double numFrom,double numTo, float timeRun, Action cb=null){
        if(numFrom<numTo){
            this.numFrom=numFrom;
            this.numTo=numTo;
            // The step is fixed from the frame time at the moment of the call: 0 to 1000 over 2 s
            // at 0.02 s per frame gives 100 frames and a step of 10; a step below 1 is raised to
            // 1.
            _offset=(int)((numTo-numFrom)/(timeRun/Time.deltaTime));
            if(_offset<1){
                _offset=1;
            }
            _isRunning=true;
            _callback=cb;
            Debug.Log("numFrom :: "+numFrom);
             Debug.Log("numTo :: "+numTo);
             Debug.Log("offset :: "+_offset);

        }else{

            // When numFrom is not below numTo, the label shows numTo at once and cb is neither
            // stored nor called.
            setText(prefix+numTo+suffix);
        }
    }
    public void setText(string txt){
        text.text=txt;
    }
    public void setPrefix(string txt){
        prefix=txt;
    }
    public void setSuffix(string txt){
        suffix=txt;

    }
}
