/*
 * Recurrence kinds for tasks, with a NULL member listed among them.
 */
namespace de.c1.valrelio.jxo.task
{
    public enum TaskRecurrenceType { DAILY, WEEKLY, MONTHLY, MONTH_NTH, NULL, YEARLY, YEAR_NTH }
}
