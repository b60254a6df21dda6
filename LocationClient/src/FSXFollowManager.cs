/*
 * Manager for the follow program that marks itself with the follow program and version 20, and
 * leaves message handling to FSXManager, returning the base result unchanged.
 */
namespace LocationClient {
using FrameWork;

    public class FSXFollowManager : FSXManager {

        public FSXFollowManager(FSXWinLink aWinLink) : base( aWinLink ) {
            m_eProgram = LocationProgram.ProgramFollow;
            this.m_nVersion = 20;
        }

        public override bool ProcessMessage(ref SilverlightMessage rMsg) {
            bool b = base.ProcessMessage( ref rMsg );
            if( b == false ) {
                int i = rMsg.GetIntVal();
            }
            return b;
        }
    }
}
