namespace Game
{
    class BankProcessor
    {
        private Beeper beeper;
        private Input input;
        private readonly global::System.Random random;

        public BankProcessor(Input input, Beeper beeper)
        {
            this.input = input;
            this.beeper = beeper;
            this.random = new global::System.Random();
        }

        public void Process()
        {
            if (!ProgramState.typing)
            {
                if (input.wKey)
                {
                    // A transfer happens only if the source holds the whole step. With a step of
                    // 100 and 80 in the bank, W moves nothing rather than moving 80.
                    if (GameState.bankChits >= GameState.bankTransactionSize)
                    {
                        GameState.bankChits -= GameState.bankTransactionSize;
                        GameState.chits += GameState.bankTransactionSize;
                    }
                }
                else if (input.dKey)
                {
                    if (GameState.chits >= GameState.bankTransactionSize)
                    {
                        GameState.bankChits += GameState.bankTransactionSize;
                        GameState.chits -= GameState.bankTransactionSize;
                    }
                }
                else if (input.iKey)
                {
                    IncreaseBankTransactionSize();
                }
                else if (input.eKey)
                {
                    DecreaseBankTransactionSize();
                }
                else if (input.lKey)
                {
                    Leave();
                }
            }
        }

        /// <summary>
        /// Steps 1 to 10 to 100 to 1000 and stays at 1000. Any value outside those four resets to
        /// 10.
        /// </summary>
        private void IncreaseBankTransactionSize()
        {
            switch (GameState.bankTransactionSize)
            {
                case 1:
                    GameState.bankTransactionSize = 10;
                    break;

                case 10:
                    GameState.bankTransactionSize = 100;
                    break;

                case 100:
                    GameState.bankTransactionSize = 1000;
                    break;

                case 1000:
                    break;

                default:
                    GameState.bankTransactionSize = 10;
                    break;
            }
        }

        /// <summary>
        /// Steps down toward 1. A value of 1, or any unlisted value, reaches the default and
        /// becomes 1.
        /// </summary>
        private void DecreaseBankTransactionSize()
        {
            switch (GameState.bankTransactionSize)
            {
                case 1000:
                    GameState.bankTransactionSize = 100;
                    break;

                case 100:
                    GameState.bankTransactionSize = 10;
                    break;

                case 10:
                    GameState.bankTransactionSize = 1;
                    break;

                default:
                    GameState.bankTransactionSize = 1;
                    break;
            }
        }

        private void Leave()
        {
            this.beeper.BeepAcknowledge();
            GameState.menuChoice = 0;
            GameState.room = 5;
        }
    }
}
