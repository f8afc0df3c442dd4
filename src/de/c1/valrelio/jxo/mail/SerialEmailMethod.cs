/*
 * Two choices, SAVE or SEND, used by MailDocument's serial email setting.
 */
namespace de.c1.valrelio.jxo.mail
{
    public enum SerialEmailMethod { SAVE, SEND }
}
