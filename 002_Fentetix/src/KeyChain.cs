/*
 * Empty KeyChain class; it declares no members or behaviour.
 */
using System.Security.Cryptography;


public class KeyChain {

}
