// Stand-in for Unity's CharacterJoint: holds its spring setting; the limb spring in Physics.Step does the joint's work.
namespace UnityEngine
{
    public class CharacterJoint : Joint
    {
        public SoftJointLimitSpring twistLimitSpring;
    }
}
