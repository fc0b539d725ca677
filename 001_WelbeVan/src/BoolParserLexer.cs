using Antlr.Runtime;
using ArrayList = System.Collections.ArrayList;

using IDictionary = System.Collections.IDictionary;
using Hashtable = System.Collections.Hashtable;

/** Generated from: J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g
 * 
 * The lexer BoolParserLexer

 * The Tokens Lexer

 */
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "3.4")]
public class BoolParserLexer : Lexer {
	private static readonly bool[] decisionCanBacktrack = new bool[0];

    public const int EOF=-1;
    public const int AND=4;
    public const int LEFT_PAREN=5;
    public const int OR=6;
    public const int RIGHT_PAREN=7;
    public const int WHITESPACE=8;
    public const int WORD=9;

	public BoolParserLexer() 
	{
		OnCreated();
	}
	public BoolParserLexer(ICharStream input )
		: this(input, new RecognizerSharedState())
	{
	}
	public BoolParserLexer(ICharStream input, RecognizerSharedState state)
		: base(input, state)
	{
		OnCreated();
	}

    public override string GrammarFileName
    {
        get { return "J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g"; }
    }


	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void OnCreated()
	{
	}

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void EnterRule(string ruleName, int ruleIndex)
	{
	}

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void LeaveRule(string ruleName, int ruleIndex)
	{
	}
	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void EnterRule_LEFT_PAREN()
	{
	}

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void LeaveRule_LEFT_PAREN()
	{
	}

	// $ANTLR start "LEFT_PAREN"
	[GrammarRule("LEFT_PAREN")]
	private void mLEFT_PAREN()
	{
		EnterRule_LEFT_PAREN();
		EnterRule("LEFT_PAREN", 1);
		TraceIn("LEFT_PAREN", 1);
		try
		{
			int _type = LEFT_PAREN;
			int _channel = 0;
			// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:9:11: ( '(' )
			DebugEnterAlt(1);
			// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:9:13: '('
			{
			DebugLocation(9, 13);
			Match('('); 

			}

			state.type = _type;
			state.channel = _channel;
		}
		finally
		{
			TraceOut("LEFT_PAREN", 1);
			LeaveRule("LEFT_PAREN", 1);
			LeaveRule_LEFT_PAREN();
        }
    }
    // $ANTLR end "LEFT_PAREN"

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void EnterRule_RIGHT_PAREN()
	{
	}

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void LeaveRule_RIGHT_PAREN()
	{
	}

	// $ANTLR start "RIGHT_PAREN"
	[GrammarRule("RIGHT_PAREN")]
	private void mRIGHT_PAREN()
	{
		EnterRule_RIGHT_PAREN();
		EnterRule("RIGHT_PAREN", 2);
		TraceIn("RIGHT_PAREN", 2);
		try
		{
			int _type = RIGHT_PAREN;
			int _channel = 0;
			// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:10:12: ( ')' )
			DebugEnterAlt(1);
			// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:10:14: ')'
			{
			DebugLocation(10, 14);
			Match(')'); 

			}

			state.type = _type;
			state.channel = _channel;
		}
		finally
		{
			TraceOut("RIGHT_PAREN", 2);
			LeaveRule("RIGHT_PAREN", 2);
			LeaveRule_RIGHT_PAREN();
        }
    }
    // $ANTLR end "RIGHT_PAREN"

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void EnterRule_AND()
	{
	}

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void LeaveRule_AND()
	{
	}

	// $ANTLR start "AND"
	[GrammarRule("AND")]
	private void mAND()
	{
		EnterRule_AND();
		EnterRule("AND", 3);
		TraceIn("AND", 3);
		try
		{
			int _type = AND;
			int _channel = 0;
			// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:11:5: ( 'AND' )
			DebugEnterAlt(1);
			// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:11:7: 'AND'
			{
			DebugLocation(11, 7);
			Match("AND"); 

			}

			state.type = _type;
			state.channel = _channel;
		}
		finally
		{
			TraceOut("AND", 3);
			LeaveRule("AND", 3);
			LeaveRule_AND();
        }
    }
    // $ANTLR end "AND"

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void EnterRule_OR()
	{
	}

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void LeaveRule_OR()
	{
	}

	// $ANTLR start "OR"
	[GrammarRule("OR")]
	private void mOR()
	{
		EnterRule_OR();
		EnterRule("OR", 4);
		TraceIn("OR", 4);
		try
		{
			int _type = OR;
			int _channel = 0;
			// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:12:4: ( 'OR' )
			DebugEnterAlt(1);
			// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:12:6: 'OR'
			{
			DebugLocation(12, 6);
			Match("OR"); 

			}

			state.type = _type;
			state.channel = _channel;
		}
		finally
		{
			TraceOut("OR", 4);
			LeaveRule("OR", 4);
			LeaveRule_OR();
        }
    }
    // $ANTLR end "OR"

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void EnterRule_WHITESPACE()
	{
	}

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void LeaveRule_WHITESPACE()
	{
	}

	// $ANTLR start "WHITESPACE"
	[GrammarRule("WHITESPACE")]
	private void mWHITESPACE()
	{
		EnterRule_WHITESPACE();
		EnterRule("WHITESPACE", 5);
		TraceIn("WHITESPACE", 5);
		try
		{
			int _type = WHITESPACE;
			int _channel = 0;
			// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:14:5: ( ( ' ' | '\\t' | '\\r' | '\\n' ) )
			DebugEnterAlt(1);
			// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:
			{
			DebugLocation(14, 5);
			if ((input.LA(1) >= '\t' && input.LA(1) <= '\n') || input.LA(1) == '\r' || input.LA(1) == ' ') 
			{
				input.Consume();
			}
			else 
			{
				MismatchedSetException mse = new MismatchedSetException(null, input);
				Recover(mse);
				throw mse;
			}


			}

			_channel = 99;
			state.type = _type;
			state.channel = _channel;
		}
		finally
		{
			TraceOut("WHITESPACE", 5);
			LeaveRule("WHITESPACE", 5);
			LeaveRule_WHITESPACE();
        }
    }
    // $ANTLR end "WHITESPACE"

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void EnterRule_WORD()
	{
	}

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void LeaveRule_WORD()
	{
	}

	// $ANTLR start "WORD"
	[GrammarRule("WORD")]
	private void mWORD()
	{
		EnterRule_WORD();
		EnterRule("WORD", 6);
		TraceIn("WORD", 6);
		try
		{
			int _type = WORD;
			int _channel = 0;
			// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:18:5: (~ ( '(' | ')' | ' ' | '\\r' | '\\t' | '\\n' | '\"' ) )+
			DebugEnterAlt(1);
			// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:18:7: ~ ( '(' | ')' | ' ' | '\\r' | '\\t' | '\\n' | '\"' )+
			{
			DebugLocation(18, 7);
			// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:18:7: (~ ( '(' | ')' | ' ' | '\\r' | '\\t' | '\\n' | '\"' ) )+
			int cnt2 = 0;
			try { DebugEnterSubRule(2);
			while (true)
			{
				int alt2 = 2;
				try
				{
					DebugEnterDecision(2, false);
					int LA2_0 = input.LA(1);

					if (((LA2_0 >= '\u0000' && LA2_0 <= '\b') || (LA2_0 >= '\u000B' && LA2_0 <= '\f') || (LA2_0 >= '\u000E' && LA2_0 <= '\u001F') || (LA2_0 >= '!' && LA2_0 <= '\'') || (LA2_0 >= '*' && LA2_0 <= '\uFFFF')))
					{
						alt2 = 1;
					}


				}
				finally
				{
					DebugExitDecision(2);
				}
				if (alt2 != 1)
					break;

				DebugEnterAlt(1);
				DebugLocation(18, 7);
				input.Consume();
				cnt2++;
			}

			if (cnt2 < 1)
			{
				EarlyExitException eee2 = new EarlyExitException( 2, input );
				DebugRecognitionException(eee2);
				throw eee2;
			}

			} finally { DebugExitSubRule(2); }


			}

			state.type = _type;
			state.channel = _channel;
		}
		finally
		{
			TraceOut("WORD", 6);
			LeaveRule("WORD", 6);
			LeaveRule_WORD();
        }
    }
    // $ANTLR end "WORD"

    public override void mTokens() // throws RecognitionException 
    {
        // J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:1:8: ( LEFT_PAREN | RIGHT_PAREN | AND | OR | WHITESPACE | WORD )
        int alt3 = 6;
        try { DebugEnterDecision(3, false);
        switch (input.LA(1))
        {
        case '(':
        	{
            alt3 = 1;
            }
            break;
        case ')':
        	{
            alt3 = 2;
            }
            break;
        case 'A':
        	{
            int LA3_3 = input.LA(2);

            if ((LA3_3 == 'N'))
            {
                int LA3_6 = input.LA(3);

                if ((LA3_6 == 'D'))
                {
                    int LA3_8 = input.LA(4);

                    if (((LA3_8 >= '\u0000' && LA3_8 <= '\b') || (LA3_8 >= '\u000B' && LA3_8 <= '\f') || (LA3_8 >= '\u000E' && LA3_8 <= '\u001F') || (LA3_8 >= '!' && LA3_8 <= '\'') || (LA3_8 >= '*' && LA3_8 <= '\uFFFF')))
                    {
                        alt3 = 6;
                    }
                    else
                    {
                        alt3 = 3;
                    }
                }
                else
                {
                    alt3 = 6;
                }
            }
            else
            {
                alt3 = 6;
            }
            }
            break;
        case 'O':
        	{
            int LA3_4 = input.LA(2);

            if ((LA3_4 == 'R'))
            {
                int LA3_7 = input.LA(3);

                if (((LA3_7 >= '\u0000' && LA3_7 <= '\b') || (LA3_7 >= '\u000B' && LA3_7 <= '\f') || (LA3_7 >= '\u000E' && LA3_7 <= '\u001F') || (LA3_7 >= '!' && LA3_7 <= '\'') || (LA3_7 >= '*' && LA3_7 <= '\uFFFF')))
                {
                    alt3 = 6;
                }
                else
                {
                    alt3 = 4;
                }
            }
            else
            {
                alt3 = 6;
            }
            }
            break;
        case '\t':
        case '\n':
        case '\r':
        case ' ':
        	{
            alt3 = 5;
            }
            break;
        default:
            alt3 = 6;
            break;
            }

        }
        finally
        {
            DebugExitDecision(3);
        }

        switch (alt3)
        {
            case 1:
                DebugEnterAlt(1);
                // J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:1:10: LEFT_PAREN
                {
                DebugLocation(1, 10);
                mLEFT_PAREN(); 

                }
                break;
            case 2:
                DebugEnterAlt(2);
                // J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:1:21: RIGHT_PAREN
                {
                DebugLocation(1, 21);
                mRIGHT_PAREN(); 

                }
                break;
            case 3:
                DebugEnterAlt(3);
                // J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:1:33: AND
                {
                DebugLocation(1, 33);
                mAND(); 

                }
                break;
            case 4:
                DebugEnterAlt(4);
                // J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:1:37: OR
                {
                DebugLocation(1, 37);
                mOR(); 

                }
                break;
            case 5:
                DebugEnterAlt(5);
                // J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:1:40: WHITESPACE
                {
                DebugLocation(1, 40);
                mWHITESPACE(); 

                }
                break;
            case 6:
                DebugEnterAlt(6);
                // J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:1:51: WORD
                {
                DebugLocation(1, 51);
                mWORD(); 

                }
                break;

        }

    }


	protected override void InitDFAs()
	{
		base.InitDFAs();
	}

 
}
