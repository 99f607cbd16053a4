namespace Game;

class AdminProcessor {
    Beeper beeper;
    Input input;

    public AdminProcessor(Input input, Beeper beeper) {
        this.input = input;
        this.beeper = beeper;
    }

    public void Process() {
        if(!ProgramState.typing) {
            if(input.pKey) {
                PayFine();
                GameState.room = 5;
                return;
            } else if(input.lKey || input.iKey) {
                Leave();
            }
        }
    }

    void PayFine() {
        if(GameState.chits+GameState.bankChits > 0) {
            int fine = GameState.fine;
            // Carried chits are taken first: fine 10, chits 3 and bank 20 end here as chits 0,
            // fine 7, then below as bank 13, fine 0.
            for(int i = 0; i < fine; i++) {
                if(GameState.chits <= 0) break;
                GameState.chits--;
                GameState.fine--;
            }
            // The fine is read again so that the bank loop covers only what the first loop left.
            fine = GameState.fine;
            for(int a = 0; a < fine; a++) {
                if(GameState.bankChits <= 0) break;
                GameState.bankChits--;
                GameState.fine--;
            }
        } else {
            GameUtil.SendTransmission(GameState.doggos ? (byte)31 : (byte)26, ProgramState.language.GetText("fineNotPaid"));
        }
    }

    void Leave() {
        beeper.BeepAcknowledge();
        GameState.menuChoice = 0;
        GameState.room = 5;
    }
}
